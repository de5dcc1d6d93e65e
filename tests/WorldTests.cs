/*
 * Tests of world behaviour that start the scenes through TestGame.Boot and then drive them with
 * simulated time, input devices, console commands and collisions, checking sounds, transforms,
 * materials, panel text and listener volume. Each test calls Boot first, which resets the engine
 * and the game's surviving statics, so no test relies on another's state, and the assembly turns
 * off parallel test runs. Collide pairs a collision with TestGame.Log so a test can compare the
 * sounds it plays as plain text.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Hits the named object moving straight down at the given speed at its own position, and
    /// returns the trimmed log, which is empty when nothing was played.
    /// </summary>
    private static string Collide(string name, float speed)
    {
        GameObject target = TestGame.Named(name);
        return TestGame.Log(() => Engine.Collide(target, Vector3.down * speed, target.transform.position)).Trim();
    }

    [Fact]
    public void ImpactPlaysLouderForFasterHitsWithThresholdsAndCooldown()
    {
        TestGame.Boot();

        Assert.Equal("play impact_wood_01 0.5", Collide("Crate", 3f));
        // A second hit straight after the first is expected to stay silent even though it is
        // faster, so the Run below moves past that window before the next hits.
        Assert.Equal("", Collide("Crate", 5f));
        Engine.Run(0.2f);
        // After the wait, speeds 0.5 and 1.3 are expected to stay below the level that makes a
        // sound, while 10 plays at full volume 1.
        Assert.Equal("", Collide("Crate", 0.5f));
        Assert.Equal("", Collide("Crate", 1.3f));
        Assert.Equal("play impact_wood_01 1", Collide("Crate", 10f));
        Assert.Equal(TestGame.Named("Crate").transform.position, TestGame.Named("SFX: impact_wood_01").transform.position);
    }

    [Fact]
    public void RotateTurnsAboutWorldAxes()
    {
        TestGame.Boot();
        Transform crate = TestGame.Named("Crate").transform;
        crate.rotation = Quaternion.Euler(90f, 0f, 0f);

        Engine.Run(1f);

        // Multiplying the 45-degree yaw on the left applies it about the world Y axis rather than
        // the crate's tilted axis, so the crate is expected to turn 45 degrees in one second,
        // within half a degree.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 45f, 0f) * Quaternion.Euler(90f, 0f, 0f), crate.rotation) < 0.5f);
    }

    [Fact]
    public void RendererFeaturesWriteTheirMaterialsEachFrame()
    {
        TestGame.Boot();
        FadeRendererFeature fade = RendererFeatureUtils.FindFirstRendererFeatureOfType<FadeRendererFeature>();
        OutlineRendererFeature outline = RendererFeatureUtils.FindFirstRendererFeatureOfType<OutlineRendererFeature>();
        Material mask = TestGame.Field<Material>(outline, "maskMaterial");
        Material safeMaterial = TestGame.Named("Safe Body").GetComponent<Renderer>().sharedMaterial;

        TestGame.Command("fade 0.7");
        // The safe's material is changed after the command, so the matching value on the mask
        // shows the mask material is copied from it each frame.
        safeMaterial.SetFloat("_VertexSnappingFactor", 4f);
        Engine.Frame();
        Assert.Equal(0.7f, TestGame.Field<Material>(fade, "material").GetFloat("_FadeAlpha"));
        Assert.Equal(4f, mask.GetFloat("_VertexSnappingFactor"));
        Assert.Equal((Vector4)new Color(1f, 0.8f, 0.2f), TestGame.Field<Material>(outline, "compositeMaterial").GetVector("_OutlineColor"));

        // Turned away, nothing is focused and the mask pass no longer runs.
        Engine.Set("<Mouse>/delta", new Vector2(900f, 0f));
        Engine.Frame();
        // The frame before this applies the turn, so the value 8 is set only once nothing is
        // focused, and the mask keeps 4.
        safeMaterial.SetFloat("_VertexSnappingFactor", 8f);
        Engine.Frame();
        Assert.Equal(4f, mask.GetFloat("_VertexSnappingFactor"));
    }

    [Fact]
    public void RenderPassesRunOnACameraThatRendersToTheScreen()
    {
        TestGame.Boot();
        // Clearing the target texture makes the camera draw to the screen, and both logged frames
        // are expected to print nothing.
        TestGame.Named("Game Camera").GetComponent<Camera>().targetTexture = null;

        // Facing the safe, the outline passes run; turned away, only the fade passes do.
        string outlined = TestGame.Log(Engine.Frame);
        Engine.Set("<Mouse>/delta", new Vector2(900f, 0f));
        Engine.Frame();
        // The unlogged frame before this takes the turn, so only a fully turned-away frame is
        // logged.
        string faded = TestGame.Log(Engine.Frame);

        Assert.Equal("", outlined);
        Assert.Equal("", faded);
    }

    [Fact]
    public void DebugPanelListsNotebookAndIconValues()
    {
        TestGame.Boot();
        TMP_Text text = TestGame.Named("Debug Text").GetComponent<TMP_Text>();

        TestGame.Command("debug");
        TestGame.Tap("<Keyboard>/tab");
        Engine.Set("<Mouse>/position", new Vector2(410f, 200f));
        Engine.Frame();

        Assert.Contains("Icons\n  targetScreenPos: (400.000, 225.000)", text.text);
        Assert.Contains("Notebook\n  pointInput: (410.000, 200.000)\n  clickInput: False", text.text);
        // Command returns the last line the console shows, so a second debug turns the panel off
        // and reports False.
        Assert.Equal("debug False", TestGame.Command("debug"));
        Assert.False(TestGame.Named("Debug Panel Content").activeSelf);
    }

    [Fact]
    public void DisplayStringsFollowTheLastUsedDeviceAndUnboundHandlersStop()
    {
        TestGame.Boot();
        InputAction close = Input.ActionMap_Notebook.FindAction("CloseNotebook");
        InputAction next = Input.ActionMap_Notebook.FindAction("NextPage");

        TestGame.Tap("<Keyboard>/tab");
        Assert.Equal(("Tab", "->"), (Input.GetDisplayString(close), Input.GetDisplayString(next)));

        TestGame.Tap("<Gamepad>/buttonEast");
        Assert.IsAssignableFrom<Gamepad>(Input.LastUsedInputDevice);
        Assert.Equal(("Button East", "Right Shoulder"), (Input.GetDisplayString(close), Input.GetDisplayString(next)));
        TestGame.Tap("<Gamepad>/buttonNorth");
        Assert.StartsWith("[Button East] Close", TestGame.Named("Controls Text").GetComponent<TMP_Text>().text);

        int calls = 0;
        System.Action<InputAction.CallbackContext> count = _ => calls++;
        Input.BindEvents(close, count);
        TestGame.Tap("<Gamepad>/buttonEast");
        Input.UnbindEvents(close, count);
        TestGame.Tap("<Gamepad>/buttonNorth");
        TestGame.Tap("<Gamepad>/buttonEast");
        // All three calls are expected from the one tap while bound, and none from the two taps
        // after UnbindEvents.
        Assert.Equal(3, calls);
    }

    [Fact]
    public void ListenerFadeReachesItsEndVolume()
    {
        TestGame.Boot();

        CoroutineUtils.RunStaticCoroutineAsync(AudioUtils.AudioListenerVolumeFadeRoutine(1f, 0.25f, 0.5f));
        Engine.Run(0.25f);
        float halfway = AudioListener.volume;
        Engine.Run(0.5f);

        // With the volume going from 1 to 0.25 over 0.5 seconds, a linear fade sits at 0.625 at
        // the halfway mark, inside this range, and after 0.75 seconds it has ended at exactly
        // 0.25.
        Assert.InRange(halfway, 0.5f, 0.75f);
        Assert.Equal(0.25f, AudioListener.volume);
    }
}
