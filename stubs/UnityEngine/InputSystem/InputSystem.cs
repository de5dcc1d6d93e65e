// Stand-in of Unity's Input System InputSystem (UnityEngine.InputSystem), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        /// <summary>
        /// One keyboard, mouse and gamepad always exist, while Unity lists only the devices that
        /// are connected.
        /// </summary>
        private static readonly InputDevice[] deviceArray = { new Keyboard(), new Mouse(), new Gamepad() };
        private static readonly ReadOnlyCollection<InputDevice> deviceList = new(deviceArray);
        private static readonly List<InputActionAsset> assets = new();
        private static readonly Dictionary<string, object> values = new(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> resetNextUpdate = new(StringComparer.OrdinalIgnoreCase);

        public static IReadOnlyList<InputDevice> devices => deviceList;

        internal static void Register(InputActionAsset asset) => assets.Add(asset);

        internal static void Press(string path) => Change(path, 1f);

        internal static void Release(string path) => Change(path, 0f);

        internal static void Set(string path, Vector2 value)
        {
            if (value != Vector2.zero && string.Equals(path, "<Mouse>/delta", StringComparison.OrdinalIgnoreCase))
                resetNextUpdate.Add(path);
            Change(path, value);
        }

        internal static void Update()
        {
            float deltaTime = Time.unscaledDeltaTime;
            foreach (InputAction action in AllActions().ToList())
                action.UpdateHold(deltaTime);

            string[] paths = resetNextUpdate.ToArray();
            resetNextUpdate.Clear();
            foreach (string path in paths)
                Change(path, Vector2.zero);
        }

        internal static void ResetState()
        {
            values.Clear();
            resetNextUpdate.Clear();
            foreach (InputAction action in AllActions())
                action.Reset(action.enabled ? InputActionPhase.Waiting : InputActionPhase.Disabled);
        }

        internal static object ValueOf(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            return values.GetValueOrDefault(path);
        }

        internal static float Magnitude(object value)
        {
            if (value is Vector2 v)
                return v.magnitude;
            if (value is float f)
                return Math.Abs(f);
            return 0f;
        }

        private static void Change(string path, object value)
        {
            if (string.IsNullOrEmpty(path))
                return;
            object old = values.GetValueOrDefault(path);
            if (Magnitude(value) == 0f)
                values.Remove(path);
            else
                values[path] = value;
            if (Equals(old, values.GetValueOrDefault(path)))
                return;

            InputControl control = null;
            foreach (InputDevice device in deviceArray)
                control ??= InputControlPath.TryFindControl(device, path);

            // Taken before any callback, so maps a handler enables do not see this same change.
            List<InputAction> affected = AllActions().Where(a => a.enabled && a.IsBoundTo(path)).ToList();
            foreach (InputAction action in affected)
            {
                if (action.enabled)
                    action.OnControlChanged(control);
            }
        }

        private static IEnumerable<InputAction> AllActions() =>
            assets.SelectMany(a => a.actionMaps).SelectMany(m => m.actions);
    }
}
