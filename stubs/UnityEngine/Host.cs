// Stand-in for the engine's player loop: scene loading, the frame loop on a fixed 1/60 s of game
// time, coroutines, trigger contacts and the messages sent to scripts by name. The host program
// (and the tests) drive it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Here deltaTime is always 1/60 s and time is the frame count over 60. In Unity, deltaTime
        /// follows the real length of each frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
        public static float time => (float)Host.now;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class Host
    {
        internal const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool loading;
        internal static int frame;
        internal static double now;

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static string pendingLoad;

        /// <summary>Exceptions thrown by the game's scripts, printed and kept, as the engine's console does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>A new prefab: an asset object that is cloned into the scene, never woken or found itself.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { asset = true };
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        internal static void RequestLoad(string name)
        {
            pendingLoad = name;
        }

        /// <summary>Destroys the scene, builds the named one, then wakes every active script.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects)
            {
                MarkDestroyed(go);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            contacts.Clear();
            pendingDestroy.Clear();
            MovementEffects.Timing.KillCoroutines();
            LeanTween.CancelAll();
            loading = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (!b.awoken && b.gameObject.InScene && b.gameObject.activeInHierarchy)
                {
                    Awaken(b);
                }
            }
        }

        /// <summary>Runs one frame, with a tap at a screen pixel: a touch that begins and the mouse button going down.</summary>
        public static void Tap(float x, float y)
        {
            Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
            Input.mouseDown = true;
            Input.mouse = new Vector3(x, y, 0f);
            Frame();
        }

        /// <summary>Runs one frame with a touch moving over a screen pixel.</summary>
        public static void Drag(float x, float y)
        {
            Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(x, y) });
            Frame();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>The app gains or loses focus: every active script hears OnApplicationFocus.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                Send(b, "OnApplicationFocus", focus);
            }
        }

        /// <summary>
        /// The screen in place of a renderer: each active text on screen as  name: "text", then each
        /// box a tap at its middle would hit as  name @ X,Y  (screen pixels), top to bottom.
        /// </summary>
        public static List<string> Screen()
        {
            Camera camera = Camera.main;
            var lines = new List<string>();
            foreach (TMPro.TextMeshPro text in InScreenOrder(camera, Object.FindObjectsOfType<TMPro.TextMeshPro>()))
            {
                if (text.text.Length > 0 && OnScreen(camera.WorldToScreenPoint(text.transform.position)))
                {
                    lines.Add(text.name + ": \"" + text.text.Replace("\n", "\\n") + "\"");
                }
            }
            string[] tappable = { "Button", "UpgradeBtn", "Block", "Gem" };
            foreach (Collider box in InScreenOrder(camera, Object.FindObjectsOfType<Collider>().Where(c => c.Live && !c.isTrigger && tappable.Contains(c.tag))))
            {
                box.GetBounds(out Vector3 min, out Vector3 max);
                Vector3 point = camera.WorldToScreenPoint((min + max) * 0.5f);
                if (OnScreen(point) && Physics.Raycast(camera.ScreenPointToRay(point), out RaycastHit hit, 100f) && hit.collider == box)
                {
                    lines.Add(box.name + " @ " + Math.Round(point.x) + "," + Math.Round(point.y));
                }
            }
            return lines;
        }

        private static IEnumerable<T> InScreenOrder<T>(Camera camera, IEnumerable<T> components) where T : Component
        {
            return components.Select(c => (c, p: camera.WorldToScreenPoint(c.transform.position)))
                .OrderByDescending(e => Math.Round(e.p.y)).ThenBy(e => e.p.x).Select(e => e.c);
        }

        private static bool OnScreen(Vector3 point)
        {
            return point.x >= 0f && point.x <= UnityEngine.Screen.width && point.y >= 0f && point.y <= UnityEngine.Screen.height;
        }

        /// <summary>
        /// This stub never sends FixedUpdate, unlike Unity, which calls it on a fixed time step.
        /// Trigger contacts are checked once per frame, before Start and Update.
        /// </summary>
        public static void Frame()
        {
            frame++;
            now = frame / 60.0;
            FindContacts();
            CallEnabled("Start");
            CallEnabled("Update");
            MovementEffects.Timing.Tick();
            LeanTween.Tick();
            StepCoroutines(false);
            CallEnabled("LateUpdate");
            StepCoroutines(true);

            Input.touches.Clear();
            Input.mouseDown = false;
            foreach (Object o in pendingDestroy.ToList())
            {
                MarkDestroyed(o is Component c ? c.gameObject : (GameObject)o);
            }
            pendingDestroy.Clear();
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }
        }

        private static bool IsActive(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return behaviours.Where(IsActive).ToList();
        }

        // Start runs once, before a script's first Update; scripts that go inactive on the way are skipped.
        private static void CallEnabled(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (!IsActive(b) || !b.enabled || b.started != (message != "Start"))
                {
                    continue;
                }
                b.started = true;
                Send(b, message);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            go.transform.parentValue?.children.Remove(go.transform);
            go.transform.parentValue = null;
            foreach (GameObject child in Tree(go).ToList())
            {
                child.destroyed = true;
                foreach (Component c in child.components)
                {
                    c.destroyed = true;
                }
            }
            StopCoroutinesOfInactive();
        }

        private static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject go in Tree(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        /// <summary>Awake for scripts that never woke, then OnEnable, on every active object of the tree.</summary>
        internal static void Wake(GameObject root)
        {
            if (loading || !root.InScene)
            {
                return;
            }
            foreach (GameObject go in Tree(root).Where(go => go.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!b.awoken)
                    {
                        Awaken(b);
                    }
                    else if (b.enabled)
                    {
                        Send(b, "OnEnable");
                    }
                }
            }
        }

        private static void Awaken(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled)
            {
                Send(b, "OnEnable");
            }
        }

        /// <summary>Sends a message to all scripts on an object, as the engine's SendMessage does.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            // Unity's SendMessage logs an error by default when no script on the object has the
            // method. Here a missing method is skipped in silence.
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, message, args);
            }
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = FindMethod(b.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(b, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (!methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                }
                methods[(type, name, parameterCount)] = found;
            }
            return found;
        }

        // Each trigger box that starts to overlap another enabled box tells both objects once.
        private static void FindContacts()
        {
            // Unlike Unity, this stub needs no Rigidbody on either box, and it sends only
            // OnTriggerEnter, never OnTriggerStay or OnTriggerExit. The pair set kept from the
            // last frame means a lasting overlap tells each object only once.
            List<Collider> live = objects.SelectMany(go => go.components.OfType<Collider>()).Where(c => c.Live).ToList();
            var current = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in live.Where(c => c.isTrigger))
            {
                foreach (Collider other in live)
                {
                    if (other.gameObject == trigger.gameObject || !trigger.Overlaps(other))
                    {
                        continue;
                    }
                    var key = other.isTrigger && other.GetHashCode() < trigger.GetHashCode() ? (other, trigger) : (trigger, other);
                    if (current.Add(key) && !contacts.Contains(key))
                    {
                        SendContact(trigger, other);
                    }
                }
            }
            contacts.Clear();
            contacts.UnionWith(current);
        }

        private static void SendContact(Collider a, Collider b)
        {
            SendToObject(a.gameObject, "OnTriggerEnter", b);
            SendToObject(b.gameObject, "OnTriggerEnter", a);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity logs this as an error. Here it is an ordinary log line, and the returned
                // Coroutine is never stepped.
                Debug.Log("Coroutine couldn't be started because " + owner.name + " is inactive");
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield and reads what it waits for.
        private static void Step(Coroutine c)
        {
            c.lastStepFrame = frame;
            c.atEndOfFrame = false;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                c.done = true;
                return;
            }
            switch (c.routine.Current)
            {
                case WaitForSeconds wait:
                    c.resumeAt = now + wait.seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.atEndOfFrame = true;
                    break;
                // Any other yielded value resumes on the next frame, including a Coroutine. Unity
                // instead waits for a yielded Coroutine to finish.
                default:
                    c.resumeAt = now;
                    break;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.atEndOfFrame != endOfFrame || (!endOfFrame && (c.lastStepFrame == frame || c.resumeAt > now + 1e-6)))
                {
                    continue;
                }
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Coroutines stop when their object goes inactive or is destroyed.</summary>
        internal static void StopCoroutinesOfInactive()
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner.destroyed || c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
            }
        }
    }
}
