// Stand-in for Unity: keyboard input fed by the player program (Engine.Press / Engine.SetKey).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys come only from SetHeld and Tap, not from a device, and BeginFrame latches them: after
    /// Tap(Space), Space shows as held and, since previous lacks it, as pressed down for that one
    /// frame only.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> taps = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> previous = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => frameHeld.Contains(key);

        public static bool GetKeyDown(KeyCode key) => frameHeld.Contains(key) && !previous.Contains(key);

        internal static bool WasDown(KeyCode key) => previous.Contains(key) && !held.Contains(key);

        internal static void Tap(KeyCode key) => taps.Add(key);

        internal static void SetHeld(KeyCode key, bool value)
        {
            if (value) held.Add(key);
            else held.Remove(key);
        }

        internal static void BeginFrame()
        {
            frameHeld.Clear();
            frameHeld.UnionWith(held);
            frameHeld.UnionWith(taps);
            taps.Clear();
        }

        internal static void EndFrame()
        {
            previous.Clear();
            previous.UnionWith(frameHeld);
        }

        internal static void ResetKeys()
        {
            held.Clear();
            taps.Clear();
            frameHeld.Clear();
            previous.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
