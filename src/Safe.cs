/*
 * Runs a combination safe with a 100-position dial. Entering UI interaction shows the dial and
 * starts a fresh attempt at position 0. Taps step the dial once, and held input repeats steps on a
 * timer in Update. Each step plays a tick, rotates the dial UI and checks the combination. Landing
 * on each combo number while turning in its required direction advances one step, and after the
 * last step the safe unlocks. From then on Update only swings the door open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class Safe : MonoBehaviour, IInteractable, IUIInteraction
{
    [Header("UI References")]
    [SerializeField] private GameObject safeUIObject;
    [SerializeField] private GameObject dialUIObject;
    /// <summary>
    /// Dial positions run from 0 to 99. IncrementDial and DecrementDial wrap around at both ends.
    /// </summary>
    private const int totalDialPositions = 100;

    [Header("Combination Settings")]
    [SerializeField] private int[] combo = { 11, 89, 7 };
    [SerializeField] private DialDirection[] comboDirections = { DialDirection.Right, DialDirection.Left, DialDirection.Right };
    /// <summary>
    /// Right means the dial was last incremented and Left that it was decremented. ResetCombo sets
    /// None, which makes CheckCombination return early.
    /// </summary>
    private enum DialDirection { None, Left, Right }

    [Header("Visual")]
    [SerializeField] private GameObject door;
    [SerializeField] private Vector3 doorOpenRotation;

    [SerializeField] private Transform interactionPosition;


    private int dialPosition;
    private int comboStep;
    private int fullTurns;
    private bool safeUnlocked;
    private ResourceCollection<AudioClip> tickAudio;

    private DialDirection currentDirection = DialDirection.None;
    private bool incrementHoldInput;
    private bool decrementHoldInput;
    public string Name => "Safe";

    [SerializeField] private bool ignore;
    public bool Ignore { get => ignore; set => ignore = value; }

    private void OnEnable()
    {
        // Each binding is paired with an unbind in OnDisable, so a disabled safe stops reacting to
        // dial input.
        Input.BindEvents(Input.ActionMap_Interaction_Safe.FindAction("Increment"), Input_IncrementDial);
        Input.BindEvents(Input.ActionMap_Interaction_Safe.FindAction("Decrement"), Input_DecrementDial);
        Input.BindEvents(Input.ActionMap_Interaction_Safe.FindAction("Increment_Hold"), Input_IncrementDialHold);
        Input.BindEvents(Input.ActionMap_Interaction_Safe.FindAction("Decrement_Hold"), Input_DecrementDialHold);
    }

    private void OnDisable()
    {
        Input.UnbindEvents(Input.ActionMap_Interaction_Safe.FindAction("Increment"), Input_IncrementDial);
        Input.UnbindEvents(Input.ActionMap_Interaction_Safe.FindAction("Decrement"), Input_DecrementDial);
        Input.UnbindEvents(Input.ActionMap_Interaction_Safe.FindAction("Increment_Hold"), Input_IncrementDialHold);
        Input.UnbindEvents(Input.ActionMap_Interaction_Safe.FindAction("Decrement_Hold"), Input_DecrementDialHold);
    }


    void Start()
    {
        // Tick sounds are loaded once here, and one is picked for each dial step.
        tickAudio = new("External/Soundly/safe_tick");
        safeUIObject.SetActive(false);
    }

    /// <summary>
    /// Starting at float.MinValue lets the first hold check pass at once.
    /// </summary>
    private float lastDialHoldTurnTime = float.MinValue;
    [SerializeField] private float dialHoldTurnInterval = 0.1f;

    void Update()
    {
        if (safeUnlocked)
        {
            // Slerp with t set to twice the frame time closes a fraction of the remaining angle
            // each frame, so the door eases open. The return skips all dial input once the safe is
            // unlocked.
            door.transform.localRotation = Quaternion.Slerp(
                door.transform.localRotation,
                Quaternion.Euler(doorOpenRotation),
                Time.deltaTime * 2f);
            return;
        }

        // Held input turns the dial at most once per interval in scaled time. For example, 0.1 s
        // allows up to ten steps per second. Holding both directions turns nothing.
        if (Time.time >= lastDialHoldTurnTime + dialHoldTurnInterval)
        {
            lastDialHoldTurnTime = Time.time;

            if (incrementHoldInput && !decrementHoldInput)
            {
                IncrementDial();
                return;
            }

            if (decrementHoldInput && !incrementHoldInput)
            {
                DecrementDial();
                return;
            }
        }
    }

    public void OnInteract(PlayerController playerController)
    {
        if (safeUnlocked)
            return;

        playerController.EnterUIInteraction(this);
    }

    public void OnEnterUIInteraction()
    {
        safeUIObject.SetActive(true);
        Cursor.lockState = CursorLockMode.Locked;
        // A fresh attempt on every entry means a partly entered combination is lost when the
        // player leaves and comes back.
        ResetCombo();
        dialPosition = 0;
        UpdateDialUI();
    }

    public void OnExitUIInteraction()
    {
        safeUIObject.SetActive(false);
        ResetCombo();
    }

    public void IncrementDial()
    {
        int prev = dialPosition;
        dialPosition = (dialPosition + 1) % totalDialPositions;
        // A wrap from 99 to 0 shows up as the new position being smaller, and counts as one full
        // turn.
        if (prev > dialPosition) fullTurns++;
        currentDirection = DialDirection.Right;
        AudioUtils.PlayClipAtAudioListener(tickAudio.GetRandom(), 0.5f);
        UpdateDialUI();
        CheckCombination();
    }

    private void Input_IncrementDial(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        IncrementDial();
    }


    public void DecrementDial()
    {
        int prev = dialPosition;
        // Adding totalDialPositions before the modulo turns 0 - 1 into 99 instead of -1.
        dialPosition = (dialPosition - 1 + totalDialPositions) % totalDialPositions;
        if (prev < dialPosition) fullTurns++;
        currentDirection = DialDirection.Left;
        AudioUtils.PlayClipAtAudioListener(tickAudio.GetRandom(), 0.5f);
        UpdateDialUI();
        CheckCombination();
    }

    private void Input_DecrementDial(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        DecrementDial();
    }

    private void Input_IncrementDialHold(InputAction.CallbackContext ctx)
    {
        // Performed and canceled bracket the hold, so the flag stays set between them and Update
        // keeps repeating the step.
        if (ctx.performed)
        {
            incrementHoldInput = true;
        }
        else if (ctx.canceled)
        {
            incrementHoldInput = false;
        }
    }

    private void Input_DecrementDialHold(InputAction.CallbackContext ctx)
    {
        if (ctx.performed)
        {
            decrementHoldInput = true;
        }
        else if (ctx.canceled)
        {
            decrementHoldInput = false;
        }
    }

    private void UpdateDialUI()
    {
        // Each position is 3.6 degrees, so position 25 rotates the dial UI by 90 degrees.
        float angle = dialPosition * 360f / totalDialPositions;
        dialUIObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    private void CheckCombination()
    {
        if (safeUnlocked || currentDirection == DialDirection.None)
            return;

        // With the default combo, turning right onto 11 advances to step 1, turning left onto 89
        // advances to step 2, and turning right onto 7 unlocks. Passing over other numbers changes
        // nothing.
        if (currentDirection == comboDirections[comboStep] && dialPosition == combo[comboStep])
        {
            comboStep++;
            fullTurns = 0;
            Debug.Log($"Step {comboStep} correct!");

            if (comboStep >= combo.Length)
            {
                UnlockSafe();
            }
        }
        else if (dialPosition == combo[comboStep] && currentDirection != comboDirections[comboStep])
        {
            ResetCombo();
        }
    }

    private void ResetCombo()
    {
        comboStep = 0;
        fullTurns = 0;
        currentDirection = DialDirection.None;
        Debug.Log("Combination reset.");
    }

    private void UnlockSafe()
    {
        safeUnlocked = true;
        // Unlocking leaves UI interaction through the first PlayerController found. After this,
        // Update only animates the door.
        FindFirstObjectByType<PlayerController>().ExitUIInteraction();
        Debug.Log("Safe unlocked!");
    }

    Transform IInteractable.transform => transform;

    public IEnumerable<Renderer> GetOutlineRenderers()
    {
        return transform.GetComponentsInChildren<Renderer>();
    }

    public Vector3 GetUIInteractionPosition()
    {
        return interactionPosition.position;
    }
    public IconController.Icon GetIcon(PlayerController playerController) => IconController.Icon.HandPoint;
}
