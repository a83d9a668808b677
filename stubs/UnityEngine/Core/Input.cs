// Stand-in for the Unity engine: Input (keys, mouse buttons, axes from the project's input settings) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _thisFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _lastFrame = new HashSet<KeyCode>();
        internal static Vector2 mouseDelta;
        internal static float scrollDelta;
        private static Vector2 _frameMouse;
        private static float _frameScroll;
        private static Vector3? _mousePosition;

        internal static void BeginFrame()
        {
            _thisFrame.Clear();
            _thisFrame.UnionWith(held);
            _frameMouse = mouseDelta;
            _frameScroll = scrollDelta;
            mouseDelta = Vector2.zero;
            scrollDelta = 0;
        }

        internal static void EndFrame()
        {
            _lastFrame.Clear();
            _lastFrame.UnionWith(_thisFrame);
        }

        internal static void Reset()
        {
            held.Clear();
            _thisFrame.Clear();
            _lastFrame.Clear();
            mouseDelta = Vector2.zero;
            scrollDelta = 0;
            _frameMouse = Vector2.zero;
            _frameScroll = 0;
            _mousePosition = null;
        }

        public static bool GetKey(KeyCode key) => _thisFrame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _thisFrame.Contains(key) && !_lastFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_thisFrame.Contains(key) && _lastFrame.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static Vector3 mousePosition
        {
            // Until the host sets it, the position stays at the screen centre; mouse deltas fed in
            // do not move it, unlike Unity's real cursor position.
            get => _mousePosition ?? new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            internal set => _mousePosition = value;
        }

        /// <summary>Axes as the project's input settings define them; keys give -1, 0 or 1.</summary>
        public static float GetAxisRaw(string axisName)
        {
            var axis = ProjectSettings.Axis(axisName);
            switch (axis.source)
            {
                case "mouse x": return _frameMouse.x * axis.sensitivity;
                case "mouse y": return _frameMouse.y * axis.sensitivity;
                case "mouse wheel": return _frameScroll * axis.sensitivity;
                default:
                    float value = 0;
                    if (axis.positive != KeyCode.None && GetKey(axis.positive)) value += 1;
                    if (axis.negative != KeyCode.None && GetKey(axis.negative)) value -= 1;
                    return value;
            }
        }

        /// <summary>
        /// Returns the raw value, with no smoothing; Unity's GetAxis eases key axes toward their
        /// target using each axis's gravity and sensitivity.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
    }
}
