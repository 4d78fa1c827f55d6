// Stand-in for UnityEngine.Input and KeyCode: keys and the pointer are set by the driver
// (Input.SetKey, Input.mousePosition), and read by the game as the engine would give them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        W = 119, Escape = 27, RightControl = 305, LeftControl = 306
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> heldThisFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        /// <summary>The driver's part: holds or lets go a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        internal static void BeginFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(heldThisFrame);
            heldThisFrame.Clear();
            heldThisFrame.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear();
            heldLastFrame.Clear();
            heldThisFrame.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return heldThisFrame.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return heldThisFrame.Contains(key) && !heldLastFrame.Contains(key); }
    }
}
