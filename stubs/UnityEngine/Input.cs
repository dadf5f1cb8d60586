// Stand-in for Unity's Input: mouse position, mouse buttons and keys as the console host and tests set them; no touches.
// A press or release made between frames belongs to the next frame, one made during a frame to that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 mouse;
        static int[] downFrame = { -1, -1, -1 }, upFrame = { -1, -1, -1 };
        static Dictionary<KeyCode, int> keyFrame = new Dictionary<KeyCode, int>();
        static int seenFrame;

        /// <summary>Forgets the presses when the frame count went back (EngineLoop.Reset between runs).</summary>
        static int Frame()
        {
            if (Time.frameCount < seenFrame)
            {
                downFrame = new[] { -1, -1, -1 };
                upFrame = new[] { -1, -1, -1 };
                keyFrame.Clear();
            }
            return seenFrame = Time.frameCount;
        }

        static int PressFrame() => Frame() + (EngineLoop.inFrame ? 0 : 1);

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButtonDown(int button) => Frame() == downFrame[button];
        public static bool GetMouseButtonUp(int button) => Frame() == upFrame[button];
        public static bool GetKeyDown(KeyCode key) => Frame() is int n && keyFrame.TryGetValue(key, out int f) && f == n;
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>Stand-in's own setters.</summary>
        public static void SetMousePosition(Vector3 position) => mouse = position;
        public static void PressMouse(int button) { int f = PressFrame(); downFrame[button] = f; }
        public static void ReleaseMouse(int button) { int f = PressFrame(); upFrame[button] = f; }
        public static void PressKey(KeyCode key) => keyFrame[key] = PressFrame();
    }
}
