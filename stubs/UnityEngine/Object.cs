// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour. Objects live in the scene that Host builds; prefabs are assets that never wake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as the engine's objects do.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored, since Cloner sets the clone's local Euler angles
            // to zero. Unity applies the given rotation.
            return Cloner.Clone(original, position);
        }

        /// <summary>Destroys the object at the end of the frame; null does nothing.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                // Unity sends OnDisable and OnDestroy to the object's scripts when it is
                // destroyed; this stub sends neither.
                Host.pendingDestroy.Add(obj);
            }
        }

        /// <summary>Every live component of the type on an active scene object.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Host.objects.Where(go => go.InScene && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool activeSelfValue = true;
        internal bool asset;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>True for a live object of the scene, false for prefabs and destroyed objects.</summary>
        internal bool InScene
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                Transform t = transform;
                while (t.parent is not null)
                {
                    t = t.parent;
                }
                return !t.gameObject.asset;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            // Going inactive sends no OnDisable in this stub, unlike Unity; only the object's
            // coroutines are stopped.
            if (wasActive && !value)
            {
                Host.StopCoroutinesOfInactive();
            }
            else if (!wasActive && activeInHierarchy)
            {
                Host.Wake(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Host.behaviours.Add(b);
                if (!Host.loading && InScene && activeInHierarchy)
                {
                    Host.Wake(this);
                }
            }
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no object carries gives null here, and an empty array below. Unity throws
            // when the tag is not defined in its tag list.
            return Host.objects.FirstOrDefault(go => go.tag == tag && go.InScene && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(go => go.tag == tag && go.InScene && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get => owner;
            internal set => owner = value;
        }

        public Transform transform => owner.transform;

        public string tag => owner.tag;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub enabled is a plain field, so setting it sends no OnEnable or OnDisable,
        /// unlike Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal double resumeAt;
        internal bool atEndOfFrame;
        internal bool done;
        internal int lastStepFrame = -1;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null, false);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine(methodName, value, true);
        }

        private Coroutine StartCoroutine(string methodName, object value, bool withValue)
        {
            MethodInfo method = Host.FindMethod(GetType(), methodName, withValue ? 1 : 0);
            IEnumerator routine = (IEnumerator)method.Invoke(this, withValue ? new[] { value } : null);
            return Host.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.coroutines.Where(c => c.owner == this && c.methodName == methodName))
            {
                c.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Host.coroutines.Where(c => c.owner == this && c.routine == routine))
            {
                c.done = true;
            }
        }
    }

    /// <summary>
    /// Instantiate: clones a hierarchy with its components, points references into the source
    /// hierarchy at the clone's counterparts, then wakes the clone.
    /// </summary>
    internal static class Cloner
    {
        public static T Clone<T>(T original, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.localEulerAngles = Vector3.zero;
            }
            if (!Host.loading && copy.activeInHierarchy)
            {
                Host.Wake(copy);
            }
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name, whereas Unity appends "(Clone)" to the name of
            // the root of an instantiated object.
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parentValue = parent;
            parent?.children.Add(copy.transform);
            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is MonoBehaviour b)
                {
                    Host.behaviours.Add(b);
                }
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // The engine's own components copy their whole state; a script copies its public fields.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields marked SerializeField are skipped here, though Unity copies
                    // them into the clone.
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly || !(field.IsPublic || engineType))
                    {
                        continue;
                    }
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                    return copy;
                case UnityEvent unityEvent:
                    return unityEvent.Copy(target => Remap(target, map));
                default:
                    // Lists and instances of serializable classes are passed by reference, so the
                    // clone shares them with the source. Unity gives the clone its own copies.
                    return value;
            }
        }
    }
}
