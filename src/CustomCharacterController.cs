using KinematicCharacterController;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// First-person walking and looking: yaw turns the body, pitch turns the camera.
/// </summary>
[RequireComponent(typeof(KinematicCharacterMotor))]
public class CustomCharacterController : MonoBehaviour
{
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private float moveSpeed = 3f;
    [SerializeField] private float noClipSpeed = 6f;
    [SerializeField] private float maxPitch = 89f;
    [SerializeField] private float lookSensitivityMouse = 0.1f;
    [SerializeField] private float lookSensitivityController = 120f;

    public KinematicCharacterMotor Motor { get; private set; }

    public bool NoClip { get; set; }

    /// <summary>
    /// Off until a scene load has placed the character at its spawn point.
    /// </summary>
    public bool CharacterMoveAllowed { get; set; }

    public float LookSensitivityMouse { get => lookSensitivityMouse; set => lookSensitivityMouse = value; }

    public float LookSensitivityController { get => lookSensitivityController; set => lookSensitivityController = value; }

    private float yaw;
    private float pitch;
    private Vector3 velocity;

    private void Awake()
    {
        Motor = GetComponent<KinematicCharacterMotor>();
    }

    private void Update()
    {
        if (!CharacterMoveAllowed)
            return;

        Vector2 look = Input.ActionMap_Player.FindAction("Look").ReadValue<Vector2>();
        // The mouse gives a distance per frame, a stick a rate, so only the stick is scaled by time.
        Vector2 turn = Input.LastUsedInputDevice is Gamepad
            ? look * (LookSensitivityController * Time.deltaTime)
            : look * LookSensitivityMouse;
        yaw += turn.x;
        pitch = Mathf.Clamp(pitch - turn.y, -maxPitch, maxPitch);

        Vector2 move = Input.ActionMap_Player.FindAction("Move").ReadValue<Vector2>();
        Vector3 input = new(move.x, 0f, move.y);
        // Noclip flies where the camera looks; walking stays on the yaw plane.
        velocity = NoClip
            ? Quaternion.Euler(pitch, yaw, 0f) * input * noClipSpeed
            : Quaternion.Euler(0f, yaw, 0f) * input * moveSpeed;

        ApplyPositionAndRotation(transform.position + velocity * Time.deltaTime);
    }

    public void ResetVelocity()
    {
        velocity = Vector3.zero;
    }

    public void ResetPitch()
    {
        pitch = 0f;
        ApplyPositionAndRotation(transform.position);
    }

    public void SetYawPitch(float yaw, float pitch)
    {
        this.yaw = yaw;
        this.pitch = pitch;
        ApplyPositionAndRotation(transform.position);
    }

    private void ApplyPositionAndRotation(Vector3 position)
    {
        Motor.SetPositionAndRotation(position, Quaternion.Euler(0f, yaw, 0f));
        cameraTransform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
    }
}
