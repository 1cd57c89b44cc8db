// Stand-in for the engine's camera, screen and input. The camera is orthographic and looks along
// +z; screen pixels count from the bottom left. Input is what the host typed for this frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        private Vector3 HalfView => new Vector3(orthographicSize * Screen.width / Screen.height, orthographicSize, 0f);

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), new Vector3(0f, 0f, 1f));
        }

        /// <summary>A screen point, with z the distance in front of the camera, as a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            Vector3 half = HalfView;
            return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * half.x, c.y + (position.y / Screen.height * 2f - 1f) * half.y, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            Vector3 half = HalfView;
            return new Vector3(((position.x - c.x) / half.x + 1f) / 2f * Screen.width, ((position.y - c.y) / half.y + 1f) / 2f * Screen.height, position.z - c.z);
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static bool mouseDown;
        internal static Vector3 mouse;

        public static int touchCount => touches.Count;

        public static Vector3 mousePosition => mouse;

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }
    }
}
