/*
 * Each frame, casts a ray from the game camera up to interactionDistance. The first collider hit
 * decides the focused interactable, which then drives the icon, the outline renderers and the name
 * typewriter. Interact calls the focused one. An IUIInteraction entered through EnterUIInteraction
 * moves the camera, stops movement and swaps input maps; Cancel or ExitUIInteraction undoes this
 * in the reverse order.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Looks for interactables in front of the camera, shows their prompt and hands UI interactions the
/// view and input.
/// </summary>
[RequireComponent(typeof(CustomCharacterController))]
public class PlayerController : MonoBehaviour
{
    [SerializeField] private Camera gameCamera;
    [SerializeField] private float interactionDistance = 2f;
    [SerializeField] private IconController iconController;
    [SerializeField] private Typewriter interactionNameTypewriter;

    public CustomCharacterController CharacterController { get; private set; }

    public Inventory Inventory { get; } = new();

    private OutlineRendererFeature outlineFeature;
    private IInteractable focusedInteractable;
    private IUIInteraction currentUIInteraction;
    private Vector3 cameraLocalPosition;

    private void Awake()
    {
        CharacterController = GetComponent<CustomCharacterController>();
    }

    private void OnEnable()
    {
        Input.BindEvents(Input.ActionMap_Player.FindAction("Interact"), Input_Interact);
        Input.BindEvents(Input.ActionMap_UI.FindAction("Cancel"), Input_Cancel);
    }

    private void OnDisable()
    {
        Input.UnbindEvents(Input.ActionMap_Player.FindAction("Interact"), Input_Interact);
        Input.UnbindEvents(Input.ActionMap_UI.FindAction("Cancel"), Input_Cancel);
    }

    private void Start()
    {
        // Looked up once here, so the pipeline and its outline feature must exist before this
        // Start runs.
        outlineFeature = RendererFeatureUtils.FindFirstRendererFeatureOfType<OutlineRendererFeature>();
        // The dial's input is only for the time of an interaction.
        Input.ActionMap_Interaction_Safe.Disable();
    }

    private void Update()
    {
        // Focus is cleared first, so a miss or an ignored interactable leaves nothing focused.
        focusedInteractable = null;
        if (Physics.Raycast(gameCamera.transform.position, gameCamera.transform.forward, out RaycastHit hit, interactionDistance))
        {
            // Searching the parents lets a collider on a child object find the interactable on its
            // parent.
            IInteractable interactable = hit.collider.GetComponentInParent<IInteractable>();
            if (interactable != null && !interactable.Ignore)
                focusedInteractable = interactable;
        }

        if (focusedInteractable != null)
        {
            iconController.SetIcon(focusedInteractable.GetIcon(this));
            iconController.SetFollowTargetWorldPos(focusedInteractable.transform.position);
            outlineFeature.Renderers = focusedInteractable.GetOutlineRenderers();
            interactionNameTypewriter.SetText(focusedInteractable.Name);
        }
        else
        {
            iconController.SetIcon(IconController.Icon.None);
            iconController.ClearFollowTarget();
            outlineFeature.Renderers = null;
            // An empty text clears the name shown by the typewriter.
            interactionNameTypewriter.SetText("");
        }
    }

    public void EnterUIInteraction(IUIInteraction uiInteraction)
    {
        currentUIInteraction = uiInteraction;
        uiInteraction.OnEnterUIInteraction();

        // The local offset is saved before the camera is moved in world space, so exiting puts it
        // back at eye height on the body.
        cameraLocalPosition = gameCamera.transform.localPosition;
        gameCamera.transform.position = uiInteraction.GetUIInteractionPosition();

        CharacterController.CharacterMoveAllowed = false;
        // With the player map off, neither movement nor Interact is read; the UI map keeps Cancel
        // working so the interaction can be left.
        Input.ActionMap_Player.Disable();
        Input.ActionMap_Interaction_Safe.Enable();
        Input.ActionMap_UI.Enable();
    }

    public void ExitUIInteraction()
    {
        // With no interaction running, Cancel does nothing.
        if (currentUIInteraction == null)
            return;

        IUIInteraction uiInteraction = currentUIInteraction;
        // The field is cleared before the maps are restored and OnExitUIInteraction is called.
        currentUIInteraction = null;

        gameCamera.transform.localPosition = cameraLocalPosition;

        CharacterController.CharacterMoveAllowed = true;
        Input.ActionMap_Interaction_Safe.Disable();
        Input.ActionMap_UI.Disable();
        Input.ActionMap_Player.Enable();

        uiInteraction.OnExitUIInteraction();
    }

    private void Input_Interact(InputAction.CallbackContext ctx)
    {
        // Only the performed phase counts, so one press interacts once.
        if (!ctx.performed || focusedInteractable == null)
            return;

        focusedInteractable.OnInteract(this);
    }

    private void Input_Cancel(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        ExitUIInteraction();
    }
}
