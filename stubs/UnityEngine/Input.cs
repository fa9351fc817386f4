// Stand-in for the Unity engine: keyboard, axes and mouse, set by the device lines that the loop reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12
    }

    public static class Input
    {
        private static HashSet<KeyCode> m_keysDown = new HashSet<KeyCode>();
        private static Dictionary<string, float> m_axes = new Dictionary<string, float>();
        private static HashSet<string> m_buttonsDown = new HashSet<string>();
        private static HashSet<string> m_buttonsUp = new HashSet<string>();
        private static bool[] m_mouseButtons = new bool[3];

        /// <summary>
        /// A writable field that starts at the screen centre and changes only when assigned,
        /// whereas Unity's is a read-only property that follows the pointer.
        /// </summary>
        public static Vector3 mousePosition = new Vector3(640, 360, 0);

        internal static void PressKey(KeyCode key)
        {
            m_keysDown.Add(key);
        }

        // A button is an axis: a change from 0 is its press, back to 0 its release.
        internal static void SetAxis(string name, float value)
        {
            float old = GetAxis(name);
            if (old == 0 && value != 0)
            {
                m_buttonsDown.Add(name);
            }
            else if (old != 0 && value == 0)
            {
                m_buttonsUp.Add(name);
            }
            m_axes[name] = value;
        }

        internal static void SetMouseButton(int button, bool down)
        {
            m_mouseButtons[button] = down;
        }

        internal static void EndFrame()
        {
            m_keysDown.Clear();
            m_buttonsDown.Clear();
            m_buttonsUp.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return m_keysDown.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // An axis name never set reads as 0 in this stub, unlike Unity, which throws an
            // ArgumentException for an axis that is not set up.
            return m_axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return m_buttonsDown.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return m_buttonsUp.Contains(buttonName);
        }

        public static bool GetButton(string buttonName)
        {
            return GetAxis(buttonName) != 0;
        }

        public static bool GetMouseButton(int button)
        {
            return m_mouseButtons[button];
        }
    }
}
