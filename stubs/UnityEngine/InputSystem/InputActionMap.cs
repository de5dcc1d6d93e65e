// Stand-in of Unity's Input System InputActionMap (UnityEngine.InputSystem), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        private readonly List<InputAction> actionList = new();

        internal InputActionMap(string name)
        {
            this.name = name;
        }

        public string name { get; }
        public IReadOnlyList<InputAction> actions => actionList;
        public bool enabled { get; private set; }

        /// <summary>
        /// Matches the action name only, ignoring case. Unity's FindAction also accepts an action
        /// ID or a "map/action" form.
        /// </summary>
        public InputAction FindAction(string actionName)
        {
            return actionList.Find(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase));
        }

        public void Enable()
        {
            if (enabled)
                return;
            enabled = true;
            foreach (InputAction action in actionList)
                action.OnEnable();
        }

        public void Disable()
        {
            if (!enabled)
                return;
            enabled = false;
            foreach (InputAction action in actionList.ToArray())
                action.OnDisable();
        }

        internal void Add(InputAction action) => actionList.Add(action);
    }
}
