/*
 * Lets the player draw on a 64-page notebook with the pointer, turn pages and tear pages out into
 * the world as props. The pages, their textures and the current index are static, so the first
 * Start builds them once and later instances keep the same drawings. Input handlers only record
 * pointer position and button state or trigger page actions. Update maps the pointer from the
 * screen into the UI render texture, then into page-local space and texture pixels, and stamps
 * circles whose radius shrinks as the pointer moves faster. SetPage alone chooses the shown page,
 * skipping torn ones, and TearPage hands a page's texture to a spawned NotebookPageDisplay before
 * destroying it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class NotebookDraw : MonoBehaviour
{
    [SerializeField]
    private RawImage notebookPage;

    [SerializeField]
    private Camera gameCamera;

    [SerializeField]
    private Camera uiCamera;

    [SerializeField]
    private RawImage uiRenderTarget;

    [SerializeField]
    private GameObject notebookUIParent;

    [SerializeField]
    private Texture2D defaultCursor;

    [SerializeField]
    private Vector2 defaultCursorHotspot;

    [SerializeField]
    private GameObject reticle;

    [SerializeField]
    private TextMeshProUGUI controlsText;

    [SerializeField]
    private TextMeshProUGUI pageNumberText;

    [SerializeField]
    private RectTransform penCursorParent;

    [SerializeField]
    private Color drawColor = Color.black;

    [SerializeField]
    private float minPenSize = 1.0f;

    [SerializeField]
    private float maxPenSize = 3.0f;

    [SerializeField]
    private float minVelocity = 5;

    [SerializeField]
    private float maxVelocity = 500.0f;

    [SerializeField]
    [Range(0, 1.0f)]
    private float penSizeSmoothing = 0.3f;

    [Header("Audio")]

    [SerializeField]
    private AudioClip audioOpenNotebook;

    [SerializeField]
    private AudioClip audioCloseNotebook;

    [SerializeField]
    private AudioClip audioTearPage;

    [SerializeField]
    private AudioClip audioCrumplePage;

    [SerializeField]
    private AudioClip audioWriting;

    /// <summary>
    /// Loaded in Start; a random clip plays whenever SetPage reports that the page changed.
    /// </summary>
    private ResourceCollection<AudioClip> audioPageTurn;

    /// <summary>
    /// Static like notebookPages and currentPageIndex, so the pages are created only once and
    /// outlive this component.
    /// </summary>
    private static bool initialized;

    private const int numPages = 64;

    private class NotebookPage
    {
        public Texture2D texture;
        /// <summary>
        /// Once set it is never cleared: SetPage, FindPreviousPage and the controls text skip such
        /// pages, and TearPage destroys their texture.
        /// </summary>
        public bool tornOut;
    }

    private static List<NotebookPage> notebookPages;

    /// <summary>
    /// Is -1 when every page is torn out; Update and TearPage check for that before indexing
    /// notebookPages.
    /// </summary>
    private static int currentPageIndex;

    private Vector2 pointInput;

    /// <summary>
    /// True from the click's started phase until it is canceled, i.e. while the button is held.
    /// </summary>
    private bool clickInput;

    /// <summary>
    /// Texture pixel of the previous stroke sample; null makes the next sample start a new stroke
    /// with a single dot.
    /// </summary>
    private Vector2? lastPixelPos = null;

    private PlayerController playerController;

    private DebugPanelController debugPanel;

    /// <summary>
    /// Pointer screen position and time of the previous GetSpeed call, updated only while drawing.
    /// </summary>
    private Vector2 lastPos;
    private float lastTime;

    /// <summary>
    /// Radius in texture pixels, eased each frame toward a speed-based target.
    /// </summary>
    private float penSize;

    private AudioSource audioSourceWriting;

    public bool IsOpen { get { return isOpen; } }

    private bool isOpen;

    /// <summary>
    /// Opening is bound in the player map and everything else in the notebook and UI maps, which
    /// OpenNotebook and CloseNotebook swap, so open and close cannot both be live.
    /// </summary>
    private void OnEnable()
    {
        Input.BindEvents(Input.ActionMap_Player.FindAction("OpenNotebook"),     Input_OpenNotebook);

        Input.BindEvents(Input.ActionMap_Notebook.FindAction("CloseNotebook"),  Input_CloseNotebook);
        Input.BindEvents(Input.ActionMap_Notebook.FindAction("TearPage"),       Input_TearPage);
        Input.BindEvents(Input.ActionMap_Notebook.FindAction("NextPage"),       Input_NextPage);
        Input.BindEvents(Input.ActionMap_Notebook.FindAction("PreviousPage"),   Input_PreviousPage);

        Input.BindEvents(Input.ActionMap_UI.FindAction("Point"),                Input_Point);
        Input.BindEvents(Input.ActionMap_UI.FindAction("Click"),                Input_Click);
    }

    private void OnDisable()
    {
        Input.UnbindEvents(Input.ActionMap_Player.FindAction("OpenNotebook"),     Input_OpenNotebook);

        Input.UnbindEvents(Input.ActionMap_Notebook.FindAction("CloseNotebook"),  Input_CloseNotebook);
        Input.UnbindEvents(Input.ActionMap_Notebook.FindAction("TearPage"),       Input_TearPage);
        Input.UnbindEvents(Input.ActionMap_Notebook.FindAction("NextPage"),       Input_NextPage);
        Input.UnbindEvents(Input.ActionMap_Notebook.FindAction("PreviousPage"),   Input_PreviousPage);

        Input.UnbindEvents(Input.ActionMap_UI.FindAction("Point"),                Input_Point);
        Input.UnbindEvents(Input.ActionMap_UI.FindAction("Click"),                Input_Click);
    }

    private void Start()
    {
        debugPanel = FindFirstObjectByType<DebugPanelController>();

        playerController = FindFirstObjectByType<PlayerController>();

        audioPageTurn = new("External/Soundly/notebook_pageturn");

        if (!initialized)
        {
            // Each page texture gets the RawImage's size rounded to whole pixels, taken at the
            // first Start.
            Vector2Int notebookPageSize = new Vector2Int(Mathf.RoundToInt(notebookPage.rectTransform.sizeDelta.x), Mathf.RoundToInt(notebookPage.rectTransform.sizeDelta.y));
            
            notebookPages = new();

            for (int i = 0; i < numPages; i++)
            {
                // Alpha8 keeps only the alpha that DrawCircle writes; pages start fully
                // transparent and have no mipmaps.
                Texture2D texture = new Texture2D(notebookPageSize.x, notebookPageSize.y, TextureFormat.Alpha8, false);
                ClearTexture(texture, new Color32(0,0,0,0));

                notebookPages.Add(new()
                {
                    texture = texture,
                    tornOut = false,
                });
            }

            initialized = true;
        }

        // The page textures carry only alpha; the RawImage colour is set to drawColor.
        notebookPage.color = drawColor;
        // Re-applies the static index, so a new instance resumes on the last shown page or the
        // next untorn one.
        SetPage(currentPageIndex);

        penSize = minPenSize;

        // The looping writing sound sits on an object parented to the game camera so it moves with
        // the view.
        GameObject emptyObject = new();

        emptyObject.transform.parent = gameCamera.transform;
        emptyObject.transform.localPosition = Vector3.zero;

        audioSourceWriting = emptyObject.AddComponent<AudioSource>();
        audioSourceWriting.clip = audioWriting;
        audioSourceWriting.playOnAwake = false;
        audioSourceWriting.loop = true;

        // No Doppler shift, so camera movement never bends the writing sound's pitch.
        audioSourceWriting.dopplerLevel = 0.0f;

        // Must come after audioSourceWriting exists, since CloseNotebook stops it; it also sets
        // the closed state with player input on and the cursor locked.
        CloseNotebook();
    }

    private void Update()
    {
        if (!isOpen)
            return;

        debugPanel.Set("Notebook", "pointInput", pointInput, "0.000");
        debugPanel.Set("Notebook", "clickInput", clickInput);

        // Set only while extending a stroke, so a single dot or hovering leaves the writing sound
        // off.
        bool writing = false;

        // The pointer is in screen pixels but the UI is shown through uiRenderTarget, so it is
        // first mapped into that render texture's pixels, which uiCamera then uses as its screen
        // point.
        if (TryGetRenderTargetLocalPosition(uiRenderTarget, pointInput, out Vector2 localPosition))
        {
            bool insidePage = RectTransformUtility.ScreenPointToLocalPointInRectangle(notebookPage.rectTransform, localPosition, uiCamera, out Vector2 localPos);

            // The pen cursor follows the pointer even where drawing is not possible.
            penCursorParent.transform.localPosition = localPos;

            // An index of -1 means no pages remain, and a torn page's texture is gone.
            if (insidePage && currentPageIndex >= 0 && !notebookPages[currentPageIndex].tornOut)
            {
                // The result can lie outside the texture; DrawCircle skips such pixels.
                Vector2 pos = ConvertLocalToTexturePixels(localPos, notebookPage.rectTransform, notebookPage.texture);

                if (clickInput)
                {
                    // Calculate average speed since last frame.
                    float speed = Mathf.Clamp(GetSpeed(pointInput), minVelocity, maxVelocity);
                    // Invert lerp to normalise speed to 0-1, for use with the lerp function.
                    float speedNormalised = Mathf.InverseLerp(0.0f, maxVelocity, speed);

                    // Slow strokes are thick, fast ones thin. With the defaults a speed of 250
                    // normalises to 0.5 and gives 2.0; speeds at or below 5 give 0.01 and about
                    // 2.98; 500 or more gives 1.0.
                    float targetSize = Mathf.Lerp(maxPenSize, minPenSize, speedNormalised);

                    // No last frame pos recorded, so just draw a circle at the mouse position.
                    if (!lastPixelPos.HasValue)
                    {
                        // A new stroke always begins at the minimum size; Apply is needed here
                        // because DrawCircle only sets pixels in memory.
                        penSize = minPenSize;
                        DrawCircle(notebookPages[currentPageIndex].texture, pos, penSize, 1.0f);
                        notebookPages[currentPageIndex].texture.Apply();
                    }
                    // We have a last frame pos, so draw a line between that position and the mouse position.
                    else
                    {
                        // Closes penSizeSmoothing of the gap per frame: going from 1.0 toward 3.0
                        // with 0.3 gives 1.6, then 2.02.
                        penSize = Mathf.Lerp(penSize, targetSize, penSizeSmoothing);
                        DrawLineWithCircles(notebookPages[currentPageIndex].texture, lastPixelPos.Value, pos, penSize, 1.0f);
                        writing = true;
                    }

                    // Stored even after the first dot so the next frame draws a segment from it.
                    lastPixelPos = pos;
                }
                else
                {
                    // Releasing the button over the page ends the stroke.
                    lastPixelPos = null;
                }
            }
        }

        // Starts or stops only on a change so the loop is not restarted every frame; each new run
        // starts at a random point of the clip.
        if (audioSourceWriting.isPlaying != writing)
        {
            if (writing)
                AudioUtils.PlayAudioRandomStartingPoint(audioSourceWriting);
            else
                audioSourceWriting.Stop();
        }
    }

    // Heavily references:
    // https://discussions.unity.com/t/convert-texture2d-coordinates-to-rawimage-ui-element-position/485165/2
    private static Rect GetScreenRect(RectTransform rt)
    {
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 0 and 2
        // give the minimum and maximum; the rect is then compared with screen pointer coordinates.
        Vector3[] corners = new Vector3[4];
        rt.GetWorldCorners(corners);
        float xMin = corners[0].x;
        float yMin = corners[0].y;
        float xMax = corners[2].x;
        float yMax = corners[2].y;
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }

    // Convert from pointer screen coordinates to render target coordinates
    private static bool TryGetRenderTargetLocalPosition(RawImage renderTargetUI, Vector2 pointInput, out Vector2 localPosition)
    {
        Rect rect = GetScreenRect(renderTargetUI.rectTransform);

        // Example: a 1920x1080 rect at the origin showing a 640x360 texture maps pointer (960,
        // 540) to 0.5, 0.5 and then to (320, 180). Outside the rect it returns false with a zero
        // vector.
        if (rect.Contains(pointInput))
        {
            float normalisedX = (pointInput.x - rect.xMin) / rect.width;
            float normalisedY = (pointInput.y - rect.yMin) / rect.height;

            localPosition = new Vector2(
                normalisedX * renderTargetUI.texture.width,
                normalisedY * renderTargetUI.texture.height);

            return true;
        }

        localPosition = new();
        return false;
    }

    // Helper for converting coordinates.
    // https://discussions.unity.com/t/convert-texture2d-coordinates-to-rawimage-ui-element-position/485165/2
    private static Vector2 ConvertLocalToTexturePixels(Vector2 localPos, RectTransform rect, Texture tex)
    {
        // Local positions are measured from the pivot, and adding half the size maps a centred
        // pivot's range to 0..1. Example: a 400x300 rect and texture with local (-100, 50) gives
        // 0.25 and about 0.667, so pixel (100, 200).
        Vector2 sizeDelta = rect.rect.size;

        float normalisedX = (localPos.x + sizeDelta.x * 0.5f) / sizeDelta.x;
        float normalisedY = (localPos.y + sizeDelta.y * 0.5f) / sizeDelta.y;

        return new Vector2(normalisedX * tex.width, normalisedY * tex.height);
    }

    // Fills a circle of pixels in the texture.
    private static void DrawCircle(Texture2D tex, Vector2 center, float radius, float alpha)
    {
        // Bounding box of the circle, floored and ceiled so partly covered pixels are tested too.
        int minX = Mathf.FloorToInt(center.x - radius);
        int maxX = Mathf.CeilToInt(center.x + radius);
        int minY = Mathf.FloorToInt(center.y - radius);
        int maxY = Mathf.CeilToInt(center.y + radius);

        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                // Ignore pixels outside the bounds of the texture.
                if (x < 0 || y < 0 || x >= tex.width || y >= tex.height)
                    continue;

                float dx = x + 0.5f - center.x; // Center of pixel for smoothing.
                float dy = y + 0.5f - center.y;
                float distance = Mathf.Sqrt(dx * dx + dy * dy);

                // Blend between min and max based on distance from centre.
                float factor = Mathf.Clamp01(1f - (distance / radius));
                // The weight is 1 at the centre and falls linearly to 0 at the radius: with radius
                // 2, a pixel centre 1 away gets 0.5, so an empty pixel reaches alpha 0.5.
                if (factor <= 0)
                    continue;

                // Lerping toward 1 means alpha never drops, so overlapping circles build up darker
                // ink.
                float lerp = Mathf.Lerp(tex.GetPixel(x, y).a, 1f, factor * alpha);
                float pixel = Mathf.Clamp01(lerp);

                tex.SetPixel(x, y, new Color(0f, 0f, 0f, pixel));
            }
        }
    }

    // Draws a line of pixels between two points.
    private static void DrawLineWithCircles(Texture2D tex, Vector2 a, Vector2 b, float radius, float alpha)
    {
        // About 1.5 circles per pixel of distance keeps the stroke gap-free; identical points still
        // take one step.
        int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(a, b) * 1.5f));
        // The loop is inclusive, so steps + 1 circles cover both endpoints. Example: from (10, 10)
        // to (14, 13) is 5 pixels, giving 8 steps and 9 circles 0.625 pixels apart.
        for (int i = 0; i <= steps; i++)
        {
            float t = (float)i / steps;
            Vector2 point = Vector2.Lerp(a, b, t);

            DrawCircle(tex, point, radius, alpha);
        }

        // One upload per segment after all its circles are stamped.
        tex.Apply();
    }

    // Calculates speed.
    private float GetSpeed(Vector2 currentPos)
    {
        // Measured from the previous drawing frame, however long ago that was, since this runs
        // only while clicking.
        float dt = Time.time - lastTime;
        float dx = Vector2.Distance(currentPos, lastPos);

        lastPos = currentPos; 
        lastTime = Time.time;

        // Screen pixels per second.
        return dx / Mathf.Max(dt, 0.0001f); // prevent divide by zero
    }

    // Fills the texture with a specific colour.
    private void ClearTexture(Texture2D texture, Color32 clearColor)
    {
        // One full array and a single SetPixels32 then Apply upload the whole texture at once.
        Color32[] pixels = new Color32[texture.width * texture.height];
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = clearColor;

        texture.SetPixels32(pixels);
        texture.Apply();
    }

    // So we can skip over torn out pages.
    private int FindPreviousPage(int startIndex)
    {
        // If no earlier page is untorn it returns startIndex itself, even when that page is torn;
        // SetPage then scans forward from it.
        for (int i = startIndex - 1; i >= 0; i--)
        {
            if (notebookPages[i].tornOut == false)
                return i;
        }

        return startIndex;
    }

    // Call this instead of setting currentPageIndex, because we find the next page we can actually show.
    // Returns false if the page is invalid.
    private bool SetPage(int pageIndex)
    {
        // No pages to show, make everything black.
        if (notebookPages.Where(n => !n.tornOut).Count() == 0)
        {
            // The -1 tells Update and TearPage there is no page to use.
            currentPageIndex = -1;
            notebookPage.texture = null;
            notebookPage.enabled = false;
            pageNumberText.text = "NO PAGES";

            return false;
        }

        int oldPageIndex = currentPageIndex;

        // Clamping turns a previous-page request at page 0 into 0 and a next-page request at 63
        // into 63.
        currentPageIndex = Mathf.Clamp(pageIndex, 0, notebookPages.Count - 1);
        // Example: with pages 3 and 4 torn, moving next from page 2 starts at 3 and stops at 5.
        while (currentPageIndex < notebookPages.Count)
        {
            if (!notebookPages[currentPageIndex].tornOut)
                break;

            currentPageIndex++;
        }

        // If we still haven't resolved the page index, it means we've tried to write off the end.
        // Go to the last page that hasn't been torn out.
        if (currentPageIndex >= notebookPages.Count)
            currentPageIndex = FindPreviousPage(notebookPages.Count - 1);

        // By here the index names an untorn page, since the empty case returned above.
        NotebookPage page = notebookPages[currentPageIndex];

        notebookPage.texture = page.texture;        
        pageNumberText.text = (currentPageIndex + 1).ToString();

        // Example: pressing next on page 63 clamps back to 63, returns false and plays no turn
        // sound.
        return oldPageIndex != currentPageIndex;
    }

    private void OpenNotebook()
    {
        isOpen = true;

        // Clears any press held from gameplay so it does not start a stroke.
        clickInput = false;

        notebookUIParent.SetActive(true);
        
        // The player map holds OpenNotebook, so opening again is impossible until CloseNotebook
        // re-enables it.
        Input.ActionMap_Player.Disable();
        Input.ActionMap_UI.Enable();
        Input.ActionMap_Notebook.Enable();

        // The system cursor is hidden while penCursorParent follows the pointer in Update.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.None;

        reticle.SetActive(false);

        UpdateControlsText();
    }

    private void CloseNotebook()
    {
        isOpen = false;

        // Update returns early while closed and would never stop the sound itself.
        audioSourceWriting.Stop();

        notebookUIParent.SetActive(false);

        Input.ActionMap_Player.Enable();
        Input.ActionMap_UI.Disable();
        Input.ActionMap_Notebook.Disable();

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.Locked;

        reticle.SetActive(true);
    }

    private void TearPage()
    {
        // Nothing to tear when every page is gone.
        if (notebookPages.Where(n => !n.tornOut).Count() == 0)
            return;

        // Kept in a local because SetPage below changes currentPageIndex.
        NotebookPage page = notebookPages[currentPageIndex];
        page.tornOut = true;

        // Example: tearing page 0 makes FindPreviousPage return 0, and SetPage then scans forward
        // to the next untorn page.
        SetPage(FindPreviousPage(currentPageIndex));
        UpdateControlsText();

        Vector3 pos;

        // Casts 1 unit from the camera along the player's forward; on a hit the prop is pulled 0.1
        // back so it does not sit inside the surface, otherwise it goes 1 unit ahead.
        if (Physics.Raycast(gameCamera.transform.position, playerController.transform.forward, out RaycastHit hit, 1.0f))
        {
            pos = hit.point - playerController.transform.forward * 0.1f;
        }
        else
        {
            pos = gameCamera.transform.position + playerController.transform.forward * 1.0f;
        }

        GameObject prop = Instantiate(Resources.Load<GameObject>("Internal/Notebook/Prop_NotebookPage"), pos, gameCamera.transform.rotation);

        // Widens the prop by the page's width-to-height ratio.
        float tCoordScale = (float)page.texture.width / page.texture.height; // T needs scaling to work properly, otherwise it's too stretched

        prop.transform.localScale = new Vector3(prop.transform.localScale.x * tCoordScale, prop.transform.localScale.y, prop.transform.localScale.z);

        if (prop.TryGetComponent(out NotebookPageDisplay notebookPageDisplay))
        {
            notebookPageDisplay.SetTexture(page.texture);
        }

        // SetTexture has already blended the drawing into a new texture, so the page texture is no
        // longer needed.
        Destroy(page.texture);
        AudioUtils.PlayClipAtAudioListener(audioTearPage);

        CloseNotebook();
    }

    private void UpdateControlsText()
    {
        string notebookCloseKey = Input.GetDisplayString(Input.ActionMap_Notebook.FindAction("CloseNotebook"));
        string tearPageKey      = Input.GetDisplayString(Input.ActionMap_Notebook.FindAction("TearPage"));
        string nextPageKey      = Input.GetDisplayString(Input.ActionMap_Notebook.FindAction("NextPage"));
        string prevPageKey      = Input.GetDisplayString(Input.ActionMap_Notebook.FindAction("PreviousPage"));

        // With no pages left only the close hint is shown.
        if (notebookPages.Where(n => !n.tornOut).Count() == 0)
        {
            controlsText.text =
                  $"[{notebookCloseKey}] Close";                                

            return;
        }

        controlsText.text =
                  $"[{notebookCloseKey}] Close" + 
            $"   [{prevPageKey}][{nextPageKey}] Navigate" +
              $"   [{tearPageKey}] Tear page";
    }
    
    private void Input_OpenNotebook(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        OpenNotebook();
    }

    private void Input_CloseNotebook(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        CloseNotebook();
    }

    private void Input_Point(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        pointInput = ctx.ReadValue<Vector2>();
    }

    private void Input_Click(InputAction.CallbackContext ctx)
    {
        // Uses started and canceled to track holding, unlike the other handlers, which act on
        // performed.
        if (ctx.started)
            clickInput = true;

        if (ctx.canceled)
            clickInput = false;
    }

    private void Input_TearPage(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        TearPage();
    }

    private void Input_NextPage(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        // The turn sound plays only when SetPage actually moved to another page.
        if (SetPage(currentPageIndex + 1))
            AudioUtils.PlayClipAtAudioListener(audioPageTurn.GetRandom());
    }

    private void Input_PreviousPage(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed)
            return;

        if (SetPage(currentPageIndex - 1))
            AudioUtils.PlayClipAtAudioListener(audioPageTurn.GetRandom());
    }
}
