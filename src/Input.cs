/*
 * The static constructor loads the Player_Actions asset from Resources, enables four action maps
 * and hooks every action's started event. Each started input updates the last device category,
 * keyboard/mouse or gamepad, and raises OnInputDeviceChange only when that category changes. It
 * also records, per action, the last binding that resolves to the device. GetDisplayString picks a
 * binding matching the current category for prompts, using short symbols for arrows and
 * PlayStation face buttons. BindEvents and UnbindEvents attach one handler to all three phases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Input
{
    public static InputDevice LastUsedInputDevice;
    public delegate void InputDeviceChangeEvent(InputDevice inputDevice);
    public static event InputDeviceChangeEvent OnInputDeviceChange;

    private enum DeviceCategory
    {
        None,
        KeyboardMouse,
        Gamepad
    }

    /// <summary>
    /// Keyed by action id and seeded with each action's first binding, or default when the action
    /// has none.
    /// </summary>
    private static readonly Dictionary<Guid, InputBinding> lastUsedInputBindings = new();

    private static readonly InputActionAsset inputActions;

    public static readonly InputActionMap ActionMap_Player;
    public static readonly InputActionMap ActionMap_UI;
    public static readonly InputActionMap ActionMap_Interaction_Safe;
    public static readonly InputActionMap ActionMap_Notebook;

    private static DeviceCategory lastDeviceCategory = DeviceCategory.None;

    static Input()
    {
        // Action Asset/Action Maps
        inputActions = Resources.Load<InputActionAsset>("Player_Actions");

        // If the asset fails to load, the ActionMap fields stay null and no handlers are hooked.
        if (inputActions == null)
        {
            Debug.LogError("Failed to load InputActionAsset. Ensure the asset is placed in the Resources folder and the path is correct.");
            return;
        }

        ActionMap_Player = inputActions.FindActionMap("Player");
        ActionMap_Player.Enable();

        ActionMap_UI = inputActions.FindActionMap("UI");
        ActionMap_UI.Enable();

        ActionMap_Interaction_Safe = inputActions.FindActionMap("Interaction_Safe");
        ActionMap_Interaction_Safe.Enable();

        ActionMap_Notebook = inputActions.FindActionMap("Notebook");
        ActionMap_Notebook.Enable();

        // Initialize default bindings and register event handlers
        foreach (var map in inputActions.actionMaps)
        {
            foreach (var action in map.actions)
            {
                lastUsedInputBindings[action.id] = action.bindings.FirstOrDefault();
                // C# foreach gives each iteration its own variable, so each lambda captures its
                // own action.
                action.started += ctx => OnAnyInputStarted(action, ctx);
            }
        }
    }

    private static void OnAnyInputStarted(InputAction action, InputAction.CallbackContext ctx)
    {
        var device = ctx.control.device;
        DeviceCategory currentCategory = GetDeviceCategory(device);

        // Detect device category switch
        if (currentCategory != lastDeviceCategory)
        {
            lastDeviceCategory = currentCategory;
            LastUsedInputDevice = device;
            OnInputDeviceChange?.Invoke(device);
        }

        // Track latest binding that resolves to this device
        foreach (var binding in action.bindings)
        {
            var resolved = InputControlPath.TryFindControl(device, binding.effectivePath);
            if (resolved != null)
            {
                lastUsedInputBindings[action.id] = binding;
            }
        }
    }

    private static DeviceCategory GetDeviceCategory(InputDevice device)
    {
        if (device is Keyboard || device is Mouse)
            return DeviceCategory.KeyboardMouse;

        if (device is Gamepad)
            return DeviceCategory.Gamepad;

        // Touch, joysticks and other devices map to None, which makes GetDisplayString return
        // empty.
        return DeviceCategory.None;
    }

    public static string GetDisplayString(this InputAction inputAction)
    {
        // Nothing has been pressed yet, so there is no category to choose bindings for.
        if(lastDeviceCategory == DeviceCategory.None)
        {
            return string.Empty;
        }

        // Composite parents are skipped but their part bindings remain, so a WASD composite can
        // yield one of its keys.
        var relevantBindings = inputAction.bindings.Where(b => !b.isComposite);
        InputBinding selectedBinding = default;

        if (lastDeviceCategory == DeviceCategory.KeyboardMouse)
        {
            selectedBinding = relevantBindings.FirstOrDefault(b =>
                Matches(typeof(Keyboard), b.path) ||
                Matches(typeof(Mouse), b.path));
        }
        else if (lastDeviceCategory == DeviceCategory.Gamepad)
        {
            selectedBinding = relevantBindings.FirstOrDefault(b =>
                Matches(typeof(Gamepad), b.path));
        }

        // A default InputBinding has no path, so finding no matching binding ends here.
        if (string.IsNullOrEmpty(selectedBinding.path))
        {
            return string.Empty;
        }

        string display = selectedBinding.ToDisplayString();

        // Short symbolic overrides
        Dictionary<string, string> shortKeys = new()
        {
            ["<Keyboard>/rightArrow"] = "->",
            ["<Keyboard>/leftArrow"] = "<-",
            ["<Keyboard>/upArrow"] = "^",
            ["<Keyboard>/downArrow"] = "v",
            // PlayStation
            ["<DualShockGamepad>/buttonEast"] = "O",
            ["<DualShockGamepad>/buttonSouth"] = "X",
            // DualSense
            ["<DualSenseGamepadHID>/buttonEast"] = "O",
            ["<DualSenseGamepadHID>/buttonSouth"] = "X",
        };

        // The lookup is keyed on the binding's authored path, not its effective path.
        if (shortKeys.TryGetValue(selectedBinding.path, out var shortStr))
        {
            return shortStr;
        }

        return display;
    }

    private static bool Matches(Type deviceType, string bindingPath)
    {
        foreach (var device in InputSystem.devices)
        {
            // Only connected devices count: a gamepad binding matches only while a Gamepad is in
            // InputSystem.devices.
            if (deviceType.IsInstanceOfType(device) &&
                InputControlPath.TryFindControl(device, bindingPath) != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Pass the same delegate instance to UnbindEvents, because a new lambda would not be removed.
    /// </summary>
    public static void BindEvents(InputAction inputAction, Action<InputAction.CallbackContext> action)
    {
        inputAction.started += action;
        inputAction.performed += action;
        inputAction.canceled += action;
    }

    public static void UnbindEvents(InputAction inputAction, Action<InputAction.CallbackContext> action)
    {
        inputAction.started -= action;
        inputAction.performed -= action;
        inputAction.canceled -= action;
    }
}
