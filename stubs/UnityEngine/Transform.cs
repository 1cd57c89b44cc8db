// Stand-in for the engine's Transform: a parent/child tree with position, scale and angles.
// A child's world position is its parent's world position plus the parent's z rotation applied
// to the parent's world scale times the local position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Vector3 localPositionValue;
        private Vector3 localScaleValue = Vector3.one;
        private Vector3 localEulerAnglesValue;
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentValue;
            set
            {
                Vector3 world = position;
                parentValue?.children.Remove(this);
                parentValue = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Vector3 localEulerAngles
        {
            get => localEulerAnglesValue;
            set => localEulerAnglesValue = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Vector3 position
        {
            get => parentValue is null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue is null ? value : parentValue.InverseTransformPoint(value);
        }

        public int childCount => children.Count;

        internal Vector3 lossyScale => parentValue is null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        internal float worldAngleZ => (parentValue is null ? 0f : parentValue.worldAngleZ) + localEulerAnglesValue.z;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles = localEulerAnglesValue + new Vector3(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position += RotateZ(translation, worldAngleZ);
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            // Only z angles place points here, so x and y angles never move children or boxes;
            // Unity applies the full rotation.
            return position + RotateZ(Vector3.Scale(lossyScale, local), worldAngleZ);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 v = RotateZ(world - position, -worldAngleZ);
            Vector3 s = lossyScale;
            return new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
        }

        internal static Vector3 RotateZ(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float cos = (float)Math.Cos(r);
            float sin = (float)Math.Sin(r);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }
}
