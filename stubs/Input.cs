// Stand-in for Unity written for this project, not Unity's code: input that the host sets frame by
// frame (buttons, keys, axes and joystick names), read by the scripts as Unity's Input.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
        private static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static string[] joysticks = new string[0];

        /// <summary>Host: what is held from the next frame on, until it is set again.</summary>
        public static void Hold(IEnumerable<string> heldButtons, IEnumerable<KeyCode> heldKeys, IDictionary<string, float> axisValues)
        {
            buttons = new HashSet<string>(heldButtons);
            keys = new HashSet<KeyCode>(heldKeys);
            axes = new Dictionary<string, float>(axisValues);
        }

        /// <summary>Host: the connected joysticks' names.</summary>
        public static void SetJoystickNames(params string[] names) { joysticks = names.ToArray(); }

        internal static void EndFrame()
        {
            lastButtons = new HashSet<string>(buttons);
            lastKeys = new HashSet<KeyCode>(keys);
        }

        internal static void Reset()
        {
            Hold(new string[0], new KeyCode[0], new Dictionary<string, float>());
            EndFrame();
            joysticks = new string[0];
        }

        public static bool GetButton(string name) => buttons.Contains(name);
        public static bool GetButtonDown(string name) => buttons.Contains(name) && !lastButtons.Contains(name);
        public static bool GetButtonUp(string name) => !buttons.Contains(name) && lastButtons.Contains(name);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static string[] GetJoystickNames() => joysticks.ToArray();
    }
}
