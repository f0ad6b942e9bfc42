// Stand-in for Unity's UnityEngine.Input: keys, mouse buttons, axes, mouse and joystick names, whose state the host sets
// (SetKey, SetAxis, SetMousePosition, SetMouseButton, SetJoystickNames) before stepping the EngineLoop; a mouse move shows
// in the "Mouse X"/"Mouse Y" axes for the next frame (pixels x 0.1, Unity's default sensitivity). An axis is also a virtual
// button, held while not 0: GetButtonUp answers true for the frame after the host sets it from non-zero back to 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();
        private static string[] joystickNames = new string[0];
        private static bool mouseMoved;

        public static Vector3 mousePosition { get; private set; }

        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetKey(string name) { return GetKey(ToKeyCode(name)); }

        public static bool GetKeyDown(string name) { return GetKeyDown(ToKeyCode(name)); }

        public static bool GetButtonUp(string name) { return buttonsUp.Contains(name); }

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>
        /// Gives only the sign of the set value, so 0.3 reads as 1; Unity's GetAxisRaw returns the
        /// unsmoothed value itself, which for a joystick can lie between -1 and 1.
        /// </summary>
        public static float GetAxisRaw(string name)
        {
            float value = GetAxis(name);
            return value > 0f ? 1f : (value < 0f ? -1f : 0f);
        }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

        /// <summary>
        /// Drops spaces and matches a KeyCode name ignoring case, so "left shift" finds LeftShift
        /// and "1" finds Alpha1, but Unity's names "up" and "left ctrl" are unknown here and throw.
        /// </summary>
        private static KeyCode ToKeyCode(string name)
        {
            string n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0]))
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            KeyCode key;
            if (Enum.TryParse(n, true, out key))
            {
                return key;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>Host: presses (true) or releases (false) a key or mouse button before the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed && held.Remove(key))
            {
                up.Add(key);
            }
        }

        /// <summary>Host: sets an axis value (-1..1); back to 0 from another value releases its virtual button.</summary>
        public static void SetAxis(string name, float value)
        {
            if (value == 0f && GetAxis(name) != 0f)
            {
                buttonsUp.Add(name);
            }
            axes[name] = value;
        }

        public static void SetMousePosition(Vector3 position)
        {
            axes["Mouse X"] = (mouseMoved ? GetAxis("Mouse X") : 0f) + (position.x - mousePosition.x) * 0.1f;
            axes["Mouse Y"] = (mouseMoved ? GetAxis("Mouse Y") : 0f) + (position.y - mousePosition.y) * 0.1f;
            mousePosition = position;
            mouseMoved = true;
        }

        public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }

        public static void SetJoystickNames(params string[] names) { joystickNames = names; }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            buttonsUp.Clear();
            if (mouseMoved)
            {
                axes["Mouse X"] = 0f;
                axes["Mouse Y"] = 0f;
                mouseMoved = false;
            }
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            axes.Clear();
            joystickNames = new string[0];
            mousePosition = Vector3.zero;
            mouseMoved = false;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19
    }
}
