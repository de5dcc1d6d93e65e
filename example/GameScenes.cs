/*
 * Builds the game's content in code and registers it with Engine: a render pipeline asset holding
 * fade, outline and screen-space reflection features, two scene builders, and one prefab. Scenes
 * are handed over as builder delegates and only built when Engine loads them, while the notebook
 * page prefab is built at once. The builders create objects through the Make helpers, which share
 * one pixel space for the UI. They then fill each component's private serialized fields by name
 * with Engine.SetField, so every string must match a field name exactly. Register has to run
 * before any scene loads, because the scenes and the pipeline exist only after it.
 */
using System;
using KinematicCharacterController;
using TMPro;
using UniversalScreenSpaceReflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// What Unity's scene and asset files would hold: the build-order scenes Init and Main, the render
/// pipeline asset and the notebook page prefab, with their serialized fields set.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Both every camera's render texture and the canvas use this size, so UI positions below are
    /// in these pixels; the centre is (400, 225).
    /// </summary>
    public static readonly Vector2 ScreenSize = new(800, 450);

    public static void Register()
    {
        FadeRendererFeature fade = ScriptableObject.CreateInstance<FadeRendererFeature>();
        // SetField writes the private serialized field by name; the name must match the field in
        // FadeRendererFeature exactly.
        Engine.SetField(fade, "material", new Material(Shader.Find("Hidden/Fade")));

        OutlineRendererFeature outline = ScriptableObject.CreateInstance<OutlineRendererFeature>();
        Engine.SetField(outline, "maskMaterial", new Material(Shader.Find("Hidden/OutlineMask")));
        Engine.SetField(outline, "compositeMaterial", new Material(Shader.Find("Hidden/OutlineComposite")));
        // Only the colour is overridden; outlineWidth keeps the feature's default of 2.
        Engine.SetField(outline, "outlineColor", new Color(1f, 0.8f, 0.2f));

        // This asset holds exactly one feature of each of the three types.
        GraphicsSettings.defaultRenderPipeline = new UniversalRenderPipelineAsset(
            fade, outline, ScriptableObject.CreateInstance<ScreenSpaceReflection>());

        // Only the builder is stored here; BuildInit and BuildMain create their objects when
        // Engine loads the scene.
        Engine.AddScene("Init", BuildInit);
        Engine.AddScene("Main", BuildMain);
        // Unlike the scenes, the prefab is built right away, and this one object is what gets
        // registered under the path.
        Engine.AddAsset("Internal/Notebook/Prop_NotebookPage", BuildNotebookPage());
    }

    private static GameObject Make(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        GameObject go = new(name, components);
        // With worldPositionStays false, the next line's localPosition is relative to the parent;
        // with a null parent it is simply the world position.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static GameObject MakeUI(string name, Transform parent, Vector2 position, Vector2 size, params Type[] components)
    {
        // The Vector2 becomes a local position with z = 0, so a child at (0, 0) sits on its
        // parent's position: Dial is at the middle of Safe UI.
        GameObject go = Make(name, parent, position, components);
        go.AddComponent<RectTransform>().sizeDelta = size;
        return go;
    }

    private static Camera MakeCamera(string name, Transform parent, Vector3 localPosition)
    {
        // Each camera brings its own AudioListener, so the Init and Main cameras both get one.
        Camera camera = Make(name, parent, localPosition, typeof(Camera), typeof(AudioListener)).GetComponent<Camera>();
        // Every camera draws into its own 800 by 450 texture with a 24-bit depth buffer instead of
        // straight to the screen.
        camera.targetTexture = new RenderTexture((int)ScreenSize.x, (int)ScreenSize.y, 24);
        return camera;
    }

    private static MeshRenderer MakeMesh(string name, Transform parent, Vector3 localPosition, Vector3 size)
    {
        // The size is applied as the scale of the object, not of a mesh.
        GameObject go = Make(name, parent, localPosition, typeof(MeshRenderer));
        go.transform.localScale = size;
        MeshRenderer renderer = go.GetComponent<MeshRenderer>();
        // Each call makes a new Material, so meshes never share one and changing one mesh's
        // material leaves the others as they are.
        renderer.sharedMaterial = new Material(Shader.Find("Lit"));
        return renderer;
    }

    private static void BuildInit()
    {
        // This camera gives the Init scene its texture and listener.
        MakeCamera("Main Camera", null, Vector3.zero);
        Make("Game Initializer", null, Vector3.zero, typeof(GameInitializer));
        InitialLoader loader = Make("Initial Loader", null, Vector3.zero, typeof(InitialLoader)).GetComponent<InitialLoader>();
        Engine.SetField(loader, "sceneName", "Main");
        // This must equal the id given to the SpawnPoint in BuildMain.
        Engine.SetField(loader, "spawnPointId", "Start");
    }

    private static void BuildMain()
    {
        // Its id "Start" is the spawnPointId set on the InitialLoader in BuildInit.
        Engine.SetField(Make("Start", null, Vector3.zero, typeof(SpawnPoint)).GetComponent<SpawnPoint>(), "id", "Start");

        // Player: body with the motor, camera at eye height, flashlight on the camera.
        GameObject player = Make("Player", null, new Vector3(0f, 0f, -5f),
            typeof(KinematicCharacterMotor), typeof(CustomCharacterController), typeof(PlayerController));
        // Eye height is 1.6 above the body, so at the start the camera is at world (0, 1.6, -5).
        Camera gameCamera = MakeCamera("Game Camera", player.transform, new Vector3(0f, 1.6f, 0f));
        // Parented to the camera, the light turns with the camera's pitch as well as the body's
        // yaw.
        Light light = Make("Flashlight", gameCamera.transform, Vector3.zero, typeof(Light), typeof(Flashlight)).GetComponent<Light>();
        light.intensity = 2f;
        light.range = 10f;
        // CustomCharacterController pitches this transform while its motor turns the body.
        Engine.SetField(player.GetComponent<CustomCharacterController>(), "cameraTransform", gameCamera.transform);

        // World: the safe ahead of the spawn point, the reflection probe sphere and a spinning crate.
        GameObject safe = Make("Safe", null, new Vector3(0f, 1.6f, 1.2f), typeof(BoxCollider));
        // The collider matches the body's 0.6 cube, so its front face is at z 0.9. From the
        // starting eye at z -5 that is 5.9 away, and with PlayerController's 2-unit ray the safe
        // is focused only once the eye is at z -1.1 or closer.
        safe.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
        MakeMesh("Safe Body", safe.transform, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f));
        // Half the body's depth is 0.3, so at z -0.31 the 0.02-deep door spans -0.32 to -0.30 and
        // sits flush on the front face.
        GameObject door = MakeMesh("Door", safe.transform, new Vector3(0f, 0f, -0.31f), new Vector3(0.5f, 0.5f, 0.02f)).gameObject;
        // Relative to the safe at (0, 1.6, 1.2), this point is at world (0, 1.6, 0.5).
        Transform interactionPosition = Make("Interaction Position", safe.transform, new Vector3(0f, 0f, -0.7f)).transform;

        // It has no collider, so the player's interaction ray passes through it.
        MakeMesh("Reflection Ref (Sphere)", null, new Vector3(-2f, 1f, 3f), Vector3.one);

        GameObject crate = MakeMesh("Crate", null, new Vector3(2f, 0.5f, 3f), new Vector3(0.5f, 0.5f, 0.5f)).gameObject;
        // The collider is added after MakeMesh, which only gives a MeshRenderer.
        crate.AddComponent<BoxCollider>();
        Engine.SetField(crate.AddComponent<Rotate>(), "speed", new Vector3(0f, 45f, 0f));
        Engine.SetField(crate.AddComponent<ImpactSound>(), "audioResourceFolder", "External/Soundly/impact_wood");

        // UI, in screen pixels: the camera's picture, then the overlays.
        Transform canvas = MakeUI("Canvas", null, Vector2.zero, ScreenSize).transform;
        // Worked out, this is (400, 225).
        Vector2 centre = ScreenSize / 2f;
        // The game camera's picture reaches the canvas only through this full-size image, which is
        // why NotebookDraw gets it as uiRenderTarget.
        RawImage screen = MakeUI("Screen", canvas, centre, ScreenSize, typeof(RawImage)).GetComponent<RawImage>();
        screen.texture = gameCamera.targetTexture;
        GameObject reticle = MakeUI("Reticle", canvas, centre, new Vector2(4, 4), typeof(Image));

        // It has no graphic of its own and only groups the dial, so the dial can be shown and
        // hidden with it.
        GameObject safeUI = MakeUI("Safe UI", canvas, centre, ScreenSize);
        GameObject dial = MakeUI("Dial", safeUI.transform, Vector2.zero, new Vector2(200, 200), typeof(Image));
        // Added to the object that holds the BoxCollider, after the UI objects it needs are made.
        Safe safeScript = safe.AddComponent<Safe>();
        Engine.SetField(safeScript, "safeUIObject", safeUI);
        Engine.SetField(safeScript, "dialUIObject", dial);
        Engine.SetField(safeScript, "door", door);
        Engine.SetField(safeScript, "doorOpenRotation", new Vector3(0f, -110f, 0f));
        Engine.SetField(safeScript, "interactionPosition", interactionPosition);

        GameObject notebookUI = MakeUI("Notebook UI", canvas, centre, ScreenSize);
        // The page spans ±140 by ±180 pixels around the notebook UI's centre.
        RawImage page = MakeUI("Notebook Page", notebookUI.transform, Vector2.zero, new Vector2(280, 360), typeof(RawImage)).GetComponent<RawImage>();
        TextMeshProUGUI controlsText = MakeUI("Controls Text", notebookUI.transform, new Vector2(0, -200), new Vector2(600, 30), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // At (120, -160) the page number sits inside the page's lower right corner, 20 pixels from
        // its right and bottom edges.
        TextMeshProUGUI pageNumberText = MakeUI("Page Number", notebookUI.transform, new Vector2(120, -160), new Vector2(40, 30), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // As a child of the page, the pen cursor is placed in page coordinates.
        GameObject penCursor = MakeUI("Pen Cursor", page.transform, Vector2.zero, new Vector2(8, 8), typeof(Image));
        // Made with Make rather than MakeUI, so it gets no RectTransform and is only a holder for
        // the script.
        NotebookDraw notebook = Make("Notebook", canvas, Vector3.zero, typeof(NotebookDraw)).GetComponent<NotebookDraw>();
        Engine.SetField(notebook, "notebookPage", page);
        Engine.SetField(notebook, "gameCamera", gameCamera);
        Engine.SetField(notebook, "uiRenderTarget", screen);
        Engine.SetField(notebook, "notebookUIParent", notebookUI);
        Engine.SetField(notebook, "reticle", reticle);
        Engine.SetField(notebook, "controlsText", controlsText);
        Engine.SetField(notebook, "pageNumberText", pageNumberText);
        Engine.SetField(notebook, "penCursorParent", penCursor.GetComponent<RectTransform>());
        // The length is samples over frequency: 4000 / 8000 gives a 0.5 s tear, and the writing
        // clip below is 8000 / 8000, or 1 s.
        Engine.SetField(notebook, "audioTearPage", AudioClip.Create("notebook_tear", 4000, 1, 8000, false));
        Engine.SetField(notebook, "audioWriting", AudioClip.Create("notebook_writing", 8000, 1, 8000, false));

        GameObject icons = MakeUI("Icons", canvas, centre, ScreenSize, typeof(IconController));
        GameObject follow = MakeUI("Follow Container", icons.transform, new Vector2(0, -60), new Vector2(64, 64));
        IconController iconController = icons.GetComponent<IconController>();
        Engine.SetField(iconController, "gameCamera", gameCamera);
        Engine.SetField(iconController, "followContainer", follow.GetComponent<RectTransform>());
        // Each name also builds the IconController field name, e.g. "HandGrab" fills
        // imageHandGrab, so each entry needs a matching field.
        foreach (string icon in new[] { "HandGrab", "HandHold", "HandPoint", "HandTake", "Padlock", "Key" })
        {
            Image image = MakeUI(icon, follow.transform, Vector2.zero, new Vector2(64, 64), typeof(Image)).GetComponent<Image>();
            // With alpha 0 every icon starts invisible; Program's show command lists only images
            // whose alpha is above 0.
            image.color = new Color(1f, 1f, 1f, 0f);
            Engine.SetField(iconController, "image" + icon, image);
        }

        // x = 400 is the horizontal centre of the screen; the Image is the typewriter's
        // background.
        GameObject nameObject = MakeUI("Interaction Name", canvas, new Vector2(400, 160), new Vector2(300, 30), typeof(Image), typeof(Typewriter));
        TextMeshProUGUI nameText = MakeUI("Interaction Name Text", nameObject.transform, Vector2.zero, new Vector2(300, 30), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        Typewriter typewriter = nameObject.GetComponent<Typewriter>();
        Engine.SetField(typewriter, "textField", nameText);
        Engine.SetField(typewriter, "backgroundImage", nameObject.GetComponent<Image>());

        PlayerController playerController = player.GetComponent<PlayerController>();
        Engine.SetField(playerController, "gameCamera", gameCamera);
        Engine.SetField(playerController, "iconController", iconController);
        Engine.SetField(playerController, "interactionNameTypewriter", typewriter);

        GameObject debugPanel = MakeUI("Debug Panel", canvas, new Vector2(120, 300), new Vector2(240, 300), typeof(DebugPanelController));
        GameObject debugContent = MakeUI("Debug Panel Content", debugPanel.transform, Vector2.zero, new Vector2(240, 300));
        Engine.SetField(debugPanel.GetComponent<DebugPanelController>(), "panel", debugContent);
        Engine.SetField(debugPanel.GetComponent<DebugPanelController>(), "text",
            MakeUI("Debug Text", debugContent.transform, Vector2.zero, new Vector2(240, 300), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        // With the content inactive, DebugPanelController.Visible starts false and its Update
        // builds no text.
        debugContent.SetActive(false);

        GameObject console = MakeUI("Console", canvas, new Vector2(400, 400), new Vector2(800, 100), typeof(ConsoleController));
        GameObject consoleUI = MakeUI("Console UI", console.transform, Vector2.zero, new Vector2(800, 100));
        Engine.SetField(console.GetComponent<ConsoleController>(), "consoleUI", consoleUI);
        Engine.SetField(console.GetComponent<ConsoleController>(), "outputText",
            MakeUI("Console Output", consoleUI.transform, Vector2.zero, new Vector2(800, 100), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        consoleUI.SetActive(false);

        Make("Build Manager", null, Vector3.zero, typeof(BuildManager));
    }

    private static GameObject BuildNotebookPage()
    {
        // The constructor adds all four components in one step.
        GameObject page = new("Prop_NotebookPage", typeof(MeshRenderer), typeof(NotebookPageDisplay), typeof(BoxCollider), typeof(ImpactSound));
        // A page is 0.2 by 0.26 in size and 0.01 thick.
        page.transform.localScale = new Vector3(0.2f, 0.26f, 0.01f);

        Texture2D albedo = new(256, 256);
        // All 256 × 256 = 65536 pixels get the same off-white colour.
        albedo.SetPixels32(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new Color32(240, 235, 220, 255), 256 * 256)));
        // Apply is what makes the pixel changes take effect in the texture.
        albedo.Apply();
        Material material = new(Shader.Find("Lit")) { mainTexture = albedo };
        MeshRenderer renderer = page.GetComponent<MeshRenderer>();
        renderer.sharedMaterial = material;

        // The display is pointed at the page's own renderer, whose material holds the albedo
        // texture.
        Engine.SetField(page.GetComponent<NotebookPageDisplay>(), "targetRenderer", renderer);
        Engine.SetField(page.GetComponent<NotebookPageDisplay>(), "blendShader", Shader.Find("Hidden/NotebookBlend"));
        Engine.SetField(page.GetComponent<ImpactSound>(), "audioResourceFolder", "External/Soundly/impact_wood");
        return page;
    }
}
