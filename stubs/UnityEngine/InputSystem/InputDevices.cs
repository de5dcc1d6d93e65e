// Stand-in of Unity's Input System controls and devices (UnityEngine.InputSystem), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal InputControl(InputDevice device, string path)
        {
            this.device = device ?? (InputDevice)this;
            this.path = path;
        }

        public InputDevice device { get; }
        public string path { get; }
    }

    public abstract class InputDevice : InputControl
    {
        private readonly Dictionary<string, InputControl> controls = new(StringComparer.OrdinalIgnoreCase);

        protected InputDevice(string name)
            : base(null, "/" + name)
        {
        }

        internal InputControl GetControl(string controlPath)
        {
            if (!controls.TryGetValue(controlPath, out InputControl control))
            {
                control = new InputControl(this, path + "/" + controlPath);
                controls[controlPath] = control;
            }
            return control;
        }
    }

    public class Keyboard : InputDevice
    {
        internal Keyboard()
            : base("Keyboard")
        {
        }
    }

    public class Mouse : InputDevice
    {
        internal Mouse()
            : base("Mouse")
        {
        }
    }

    public class Gamepad : InputDevice
    {
        internal Gamepad()
            : base("Gamepad")
        {
        }
    }

    public static class InputControlPath
    {
        /// <summary>
        /// Accepts only "&lt;Layout&gt;/control" paths whose layout equals the device's class name,
        /// and GetControl creates a control for any name. Unity returns null for a control the
        /// device does not have and also resolves wildcards and usages.
        /// </summary>
        public static InputControl TryFindControl(InputControl control, string path)
        {
            if (control == null || string.IsNullOrEmpty(path) || !path.StartsWith("<"))
                return null;
            int end = path.IndexOf('>');
            if (end < 0 || end + 2 > path.Length || path[end + 1] != '/')
                return null;

            string layout = path.Substring(1, end - 1);
            InputDevice device = control.device;
            if (!string.Equals(device.GetType().Name, layout, StringComparison.OrdinalIgnoreCase))
                return null;
            return device.GetControl(path.Substring(end + 2));
        }
    }
}
