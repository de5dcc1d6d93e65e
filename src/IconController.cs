/*
 * Shows at most one hand, padlock or key icon at a time and moves its container toward a tracked
 * screen or world position. SetIcon sets each image's alpha target to 1 or 0, and Update fades
 * every image toward its target. SetFollowTargetScreenPos and SetFollowTargetWorldPos store a
 * local offset inside this RectTransform. While any icon is still visible, Update places the
 * container at its starting local position plus that offset; otherwise it eases the container back
 * to the start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class IconController : MonoBehaviour
{
    public enum Icon
    {
        None,
        HandGrab,
        HandHold,
        HandPoint,
        HandTake,
        Padlock,
        Key,
    }

    [SerializeField] private Camera gameCamera;
    [SerializeField] private Camera uiCamera;
    [SerializeField] private RectTransform followContainer;

    [Header("Icon Images")]
    [SerializeField] private Image imageHandGrab;
    [SerializeField] private Image imageHandHold;
    [SerializeField] private Image imageHandPoint;
    [SerializeField] private Image imageHandTake;
    [SerializeField] private Image imagePadlock;
    [SerializeField] private Image imageKey;

    /// <summary>
    /// Both values are per second: positionLerpSpeed times deltaTime is the Lerp fraction each
    /// frame, and alphaFadeSpeed is the largest alpha change per second.
    /// </summary>
    [SerializeField] private float positionLerpSpeed = 10f;
    [SerializeField] private float alphaFadeSpeed = 20f;

    // Targets
    private float imageHandGrabAlphaTarget;
    private float imageHandHoldAlphaTarget;
    private float imageHandPointAlphaTarget;
    private float imageHandTakeAlphaTarget;
    private float imagePadlockAlphaTarget;
    private float imageKeyAlphaTarget;
    private bool shouldFollowTarget;
    private bool shouldLerpFollowTarget;

    /// <summary>
    /// The start position is captured in Awake, and targets are offsets added to it rather than
    /// absolute positions.
    /// </summary>
    private Vector2 followContainerInitialLocalPos;
    private Vector2 followContainerTargetLocalPos;

    // References
    private DebugPanelController debugPanel;
    private RectTransform rectTransform;

    private void Awake()
    {
        debugPanel = FindFirstObjectByType<DebugPanelController>();
        rectTransform = GetComponent<RectTransform>();
        followContainerInitialLocalPos = followContainer.localPosition;
    }

    private void Update()
    {
        // Fade toward targets
        FadeImage(imageHandGrab, imageHandGrabAlphaTarget, alphaFadeSpeed);
        FadeImage(imageHandHold, imageHandHoldAlphaTarget, alphaFadeSpeed);
        FadeImage(imageHandPoint, imageHandPointAlphaTarget, alphaFadeSpeed);
        FadeImage(imageHandTake, imageHandTakeAlphaTarget, alphaFadeSpeed);
        FadeImage(imagePadlock, imagePadlockAlphaTarget, alphaFadeSpeed);
        FadeImage(imageKey, imageKeyAlphaTarget, alphaFadeSpeed);

        // This reads current alpha, not the targets, so the container keeps following until a
        // fading icon reaches exactly zero.
        bool hasActiveIcon =
            imageHandGrab.color.a > 0f ||
            imageHandHold.color.a > 0f ||
            imageHandPoint.color.a > 0f ||
            imageHandTake.color.a > 0f ||
            imagePadlock.color.a > 0f ||
            imageKey.color.a > 0f;

        // Move container toward target if we're tracking and icons are active
        if (shouldFollowTarget && hasActiveIcon)
        {
            // Lerp covers a fraction of the remaining gap each frame: with speed 10 at 60 fps,
            // about 17% per frame. Without lerp the container snaps straight to the target.
            if(shouldLerpFollowTarget)
            {
                followContainer.localPosition = Vector3.Lerp(
                    followContainer.localPosition,
                    followContainerTargetLocalPos + followContainerInitialLocalPos,
                    positionLerpSpeed * Time.deltaTime);
            } else
            {
                followContainer.localPosition = followContainerTargetLocalPos + followContainerInitialLocalPos;
            }
        }
        else
        {
            // Return to original local position
            followContainer.localPosition = Vector3.Lerp(
                followContainer.localPosition,
                followContainerInitialLocalPos,
                positionLerpSpeed * Time.deltaTime);
        }
    }

    private void FadeImage(Image img, float target, float speed)
    {
        Color c = img.color;
        // MoveTowards never overshoots; at speed 20 a full fade from 1 to 0 takes 0.05 seconds.
        float newA = Mathf.MoveTowards(c.a, target, speed * Time.deltaTime);
        img.color = new Color(c.r, c.g, c.b, newA);
    }

    /// <summary>
    /// Only the matching image gets target 1, so Icon.None fades every icon out.
    /// </summary>
    public void SetIcon(Icon icon)
    {
        imageHandGrabAlphaTarget = (icon == Icon.HandGrab) ? 1f : 0f;
        imageHandHoldAlphaTarget = (icon == Icon.HandHold) ? 1f : 0f;
        imageHandPointAlphaTarget = (icon == Icon.HandPoint) ? 1f : 0f;
        imageHandTakeAlphaTarget = (icon == Icon.HandTake) ? 1f : 0f;
        imagePadlockAlphaTarget = (icon == Icon.Padlock) ? 1f : 0f;
        imageKeyAlphaTarget = (icon == Icon.Key) ? 1f : 0f;
    }

    public void SetFollowTargetScreenPos(Vector2 screenPos, bool lerp = true)
    {
        // The conversion's success is the follow flag: if the point can't be mapped into this
        // rect, following stops and Update eases the container back.
        shouldFollowTarget = RectTransformUtility.ScreenPointToLocalPointInRectangle(
            rectTransform,
            screenPos,
            uiCamera,
            out followContainerTargetLocalPos);

        shouldLerpFollowTarget = lerp;

        // These debug values are rewritten on every call, under the Icons group with three
        // decimals.
        debugPanel.Set("Icons", "targetScreenPos", screenPos, "0.000");
        debugPanel.Set("Icons", "targetLocalPos", followContainerTargetLocalPos, "0.000");
        debugPanel.Set("Icons", "initialLocalPos", followContainerInitialLocalPos, "0.000");
    }

    public void SetFollowTargetWorldPos(Vector3 worldPos, bool lerp = true)
    {
        // The screen point's z holds depth, which is dropped when it is passed on as a Vector2.
        Vector3 screenPos = gameCamera.WorldToScreenPoint(worldPos);
        SetFollowTargetScreenPos(screenPos, lerp);
    }

    public void ClearFollowTarget()
    {
        // Once following is off, Update eases the container back to its start, and the icons keep
        // their current alpha targets.
        followContainerTargetLocalPos = followContainerInitialLocalPos;
        shouldFollowTarget = false;
    }
}
