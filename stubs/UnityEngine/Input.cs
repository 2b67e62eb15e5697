// Stand-in for UnityEngine.Input (the Unity engine is not available here): the host sets the touches,
// pressed keys and mouse position; GetKeyDown is true for one frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            deltaPosition = Vector2.zero;
            this.phase = phase;
        }
    }

    public static class Input
    {
        static Touch[] currentTouches = new Touch[0];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDownNext = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // ---- host side ----

        // The touches of the next frames until changed; the first touch also moves the mouse position,
        // as a touch screen does.
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            if (currentTouches.Length > 0)
            {
                mousePosition = currentTouches[0].position;
            }
        }

        // GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key)
        {
            keysDownNext.Add(key);
        }

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysDownNext);
            keysDownNext.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
        }

        internal static void Clear()
        {
            currentTouches = new Touch[0];
            keysDown.Clear();
            keysDownNext.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
