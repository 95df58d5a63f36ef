// Stand-in for Unity's Input, fed by the host (the device's stand-in): touches for this frame,
// acceleration; no keyboard and no mouse button on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape, I, LeftAlt, O, P, Q }

    public enum DeviceOrientation { LandscapeLeft }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];

        // The host sets the touches that this frame sees.
        public static void SetTouches(params Touch[] frameTouches) { touches = frameTouches; }

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static Vector3 acceleration { get; set; } = new Vector3(0f, -1f, 0f);

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
