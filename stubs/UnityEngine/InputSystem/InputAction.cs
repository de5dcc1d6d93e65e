// Stand-in of Unity's Input System InputAction (UnityEngine.InputSystem), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        /// <summary>
        /// Any "Hold" in the interactions text turns on this fixed 0.4 s hold, and parameters such
        /// as a duration are ignored; Unity parses them from the interaction string.
        /// </summary>
        private const float HoldSeconds = 0.4f;

        private readonly List<InputBinding> bindingList;
        private readonly bool hold;
        private object value;
        private float holdTime;
        private InputControl lastControl;

        internal InputAction(InputActionMap map, string name, Guid id, InputActionType type, string interactions, List<InputBinding> bindings)
        {
            actionMap = map;
            this.name = name;
            this.id = id;
            this.type = type;
            bindingList = bindings;
            hold = HasHold(interactions) || bindings.Exists(b => HasHold(b.interactions));
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public string name { get; }
        public Guid id { get; }
        public InputActionType type { get; }
        public IReadOnlyList<InputBinding> bindings => bindingList;
        public bool enabled => actionMap.enabled;

        internal InputActionMap actionMap { get; }
        internal InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;

        private bool InProgress => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;

        /// <summary>
        /// A value of another type gives default here, where Unity throws
        /// InvalidOperationException.
        /// </summary>
        public T ReadValue<T>() where T : struct => value is T t ? t : default;

        internal bool IsBoundTo(string path)
        {
            foreach (InputBinding b in bindingList)
            {
                if (!b.isComposite && string.Equals(b.path, path, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        internal void OnEnable()
        {
            if (phase == InputActionPhase.Disabled)
                phase = InputActionPhase.Waiting;
        }

        internal void OnDisable()
        {
            bool wasInProgress = InProgress;
            object zero = Zero(value);
            Reset(InputActionPhase.Disabled);
            if (wasInProgress)
                Fire(canceled, InputActionPhase.Canceled, lastControl, zero);
        }

        internal void Reset(InputActionPhase newPhase)
        {
            phase = newPhase;
            value = null;
            holdTime = 0f;
        }

        internal void OnControlChanged(InputControl control)
        {
            object newValue = ComputeValue();
            float magnitude = InputSystem.Magnitude(newValue);

            if (type == InputActionType.PassThrough)
            {
                lastControl = control;
                value = newValue;
                phase = InputActionPhase.Performed;
                Fire(performed, InputActionPhase.Performed, control, newValue);
                return;
            }

            bool active = type == InputActionType.Button || hold ? magnitude >= 0.5f : magnitude > 0f;
            if (!active)
            {
                if (InProgress)
                {
                    object zero = Zero(value);
                    lastControl = control;
                    Reset(InputActionPhase.Waiting);
                    Fire(canceled, InputActionPhase.Canceled, control, zero);
                }
                return;
            }

            if (phase == InputActionPhase.Waiting)
            {
                lastControl = control;
                value = newValue;
                holdTime = 0f;
                phase = InputActionPhase.Started;
                Fire(started, InputActionPhase.Started, control, newValue);
                if (hold || phase != InputActionPhase.Started || !enabled)
                    return;
                phase = InputActionPhase.Performed;
                Fire(performed, InputActionPhase.Performed, control, newValue);
                return;
            }

            if (type == InputActionType.Value && !hold && InProgress && !Equals(newValue, value))
            {
                lastControl = control;
                value = newValue;
                phase = InputActionPhase.Performed;
                Fire(performed, InputActionPhase.Performed, control, newValue);
            }
        }

        internal void UpdateHold(float deltaTime)
        {
            if (!hold || phase != InputActionPhase.Started || !enabled)
                return;
            holdTime += deltaTime;
            // Summed frame times fall a hair short of the exact duration.
            if (holdTime < HoldSeconds - 1e-4f)
                return;
            phase = InputActionPhase.Performed;
            Fire(performed, InputActionPhase.Performed, lastControl, value);
        }

        // The binding (or composite) with the strongest actuation drives the action.
        private object ComputeValue()
        {
            object best = null;
            float bestMagnitude = 0f;
            for (int i = 0; i < bindingList.Count; i++)
            {
                InputBinding b = bindingList[i];
                object v;
                if (b.isComposite)
                    v = CompositeValue(i);
                else if (b.isPartOfComposite)
                    continue;
                else
                    v = InputSystem.ValueOf(b.path);

                float m = InputSystem.Magnitude(v);
                if (best == null || m > bestMagnitude)
                {
                    best = v;
                    bestMagnitude = m;
                }
            }
            return best;
        }

        /// <summary>
        /// Every composite is read as a 2D vector from parts named up, down, left and right, and
        /// other part names add nothing; Unity evaluates the composite type the binding names.
        /// </summary>
        private object CompositeValue(int index)
        {
            float up = 0f, down = 0f, left = 0f, right = 0f;
            for (int i = index + 1; i < bindingList.Count && bindingList[i].isPartOfComposite; i++)
            {
                InputBinding part = bindingList[i];
                float pressed = InputSystem.Magnitude(InputSystem.ValueOf(part.path)) >= 0.5f ? 1f : 0f;
                switch (part.name?.ToLowerInvariant())
                {
                    case "up": up = Math.Max(up, pressed); break;
                    case "down": down = Math.Max(down, pressed); break;
                    case "left": left = Math.Max(left, pressed); break;
                    case "right": right = Math.Max(right, pressed); break;
                }
            }
            Vector2 v = new(right - left, up - down);
            return v.x != 0f && v.y != 0f ? v.normalized : v;
        }

        private void Fire(Action<CallbackContext> handlers, InputActionPhase callbackPhase, InputControl control, object callbackValue)
        {
            if (handlers == null)
                return;
            CallbackContext ctx = new(callbackPhase, control, callbackValue);
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((Action<CallbackContext>)d)(ctx);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static object Zero(object v) => v is Vector2 ? Vector2.zero : 0f;

        private static bool HasHold(string interactions) =>
            interactions != null && interactions.Contains("Hold", StringComparison.OrdinalIgnoreCase);

        public struct CallbackContext
        {
            private readonly object value;

            internal CallbackContext(InputActionPhase phase, InputControl control, object value)
            {
                this.phase = phase;
                this.control = control;
                this.value = value;
            }

            public InputActionPhase phase { get; }
            public InputControl control { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            public T ReadValue<T>() where T : struct => value is T t ? t : default;
        }
    }
}
