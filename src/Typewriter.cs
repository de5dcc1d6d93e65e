/*
 * Shows text with a typewriter effect. SetText records the target and switches to deleting. Update
 * then removes the shown text at deleteCharsPerSecond and types the target at typeCharsPerSecond.
 * The background image fades toward its active color when typing starts and toward its inactive
 * color when the text is cleared. The fade runs alongside the state machine in Update. Blank text
 * deletes the shown text and then idles.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A typewriter effect controls text appearance and shows and hides an image behind it, when changed.
/// </summary>
public class Typewriter : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textField;
    [SerializeField]
    private Image backgroundImage;

    [SerializeField]
    private float typeCharsPerSecond = 20f;
    [SerializeField]
    private float deleteCharsPerSecond = 60f;

    [SerializeField]
    private float imageFadeTime = 1f;
    [SerializeField]
    private Color imageActiveColor = new(0f, 0f, 0f, 0.7f);
    [SerializeField]
    private Color imageInactiveColor = new(0f, 0f, 0f, 0f);

    /// <summary>
    /// targetText is what gets typed next. lastFullText is the last text passed to SetText, used to
    /// skip repeats.
    /// </summary>
    private string targetText = "";
    private string lastFullText = "";

    private enum State { Idle, Deleting, Typing, Fading }
    private State currentState = State.Idle;

    private float stateTimer;

    // Fading variables
    private bool isFading = false;
    private Color fadeStartColor;
    private Color fadeTargetColor;
    private float fadeTimer = 0f;


    void Start()
    {
        backgroundImage.color = imageInactiveColor;
        textField.text = "";
    }
    /// <summary>
    /// Can be called with a new text if it should be changed. If the text is the same as the previous text called, nothing will happen.
    /// </summary>
    public void SetText(string newText)
    {
        if (string.IsNullOrWhiteSpace(newText))
        {
            // Clearing lastFullText lets the same text be typed again after a blank call.
            lastFullText = "";
            targetText = "";
            currentState = State.Deleting;
            stateTimer = 0f;

            StartFade(false);
            return;
        }

        if (newText == lastFullText)
            return;

        lastFullText = newText;
        targetText = newText;

        // A new text always deletes what is shown first, even in the middle of typing, so the
        // change starts again from an empty field.
        currentState = State.Deleting;
        stateTimer = 0f;
    }

    void Update()
    {
        if (isFading)
        {
            fadeTimer += Time.deltaTime;
            // Fade progress is the clamped fraction of imageFadeTime in scaled time. For example,
            // 0.5 s into a 1 s fade, the color is halfway.
            float lerp = Mathf.Clamp01(fadeTimer / imageFadeTime);
            backgroundImage.color = Color.Lerp(fadeStartColor, fadeTargetColor, lerp);

            if (lerp >= 1f)
            {
                backgroundImage.color = fadeTargetColor;
                isFading = false;
            }
        }

        switch (currentState)
        {
            case State.Deleting:
                UpdateDeleting();
                break;
            case State.Typing:
                UpdateTyping();
                break;
        }
    }

    private void UpdateDeleting()
    {
        string current = textField.text;

        // The state moves on only once the field is empty. A blank target leads to idle. Otherwise
        // typing starts from time zero and the background fades in.
        if (current.Length == 0)
        {
            if (string.IsNullOrWhiteSpace(targetText))
            {
                currentState = State.Idle;
                return;
            }

            currentState = State.Typing;
            stateTimer = 0f;
            StartFade(true);
            return;
        }

        stateTimer += Time.deltaTime;
        // The timer keeps only the time not yet spent on deleted characters, so at 60 per second
        // 0.05 s removes 3 characters in total, not 3 per frame.
        float charsToDelete = stateTimer * deleteCharsPerSecond;
        // Rounding up deletes at least one character on any frame with positive time left. For
        // example, a 0.01 s frame at 60 per second gives 0.6, removes one character and leaves the
        // timer at about -0.0067, which holds back the next frame.
        int newLength = Mathf.Max(0, current.Length - Mathf.CeilToInt(charsToDelete));

        textField.text = current.Substring(0, newLength);
        stateTimer -= (current.Length - newLength) / deleteCharsPerSecond;

        // Resetting once the field is empty drops any leftover or negative time.
        if (newLength == 0)
            stateTimer = 0f;
    }

    private void UpdateTyping()
    {
        stateTimer += Time.deltaTime;
        // Rounding down shows only whole characters. For example, 0.26 s at 20 per second shows 5.
        int typedChars = Mathf.FloorToInt(stateTimer * typeCharsPerSecond);
        typedChars = Mathf.Clamp(typedChars, 0, targetText.Length);

        textField.text = targetText.Substring(0, typedChars);

        if (typedChars >= targetText.Length)
        {
            textField.text = targetText;
            currentState = State.Idle;
        }
    }

    private void StartFade(bool toActive)
    {
        if (backgroundImage == null)
            return;

        // The fade starts from the image's current color, so a fade cut short midway carries on
        // toward the new target.
        fadeStartColor = backgroundImage.color;
        fadeTargetColor = toActive ? imageActiveColor : imageInactiveColor;
        fadeTimer = 0f;
        isFading = true;
    }
}
