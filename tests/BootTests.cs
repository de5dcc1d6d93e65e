/*
 * Boots the game through TestGame and advances simulated time with Engine.Run to check the opening
 * fade, a scene load onto a bare spawn point, and the F1 reload. Each check reads shared static
 * state, such as TimeManager, Time.timeScale, AudioListener.volume and the fade renderer feature,
 * at fixed points in that time.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootFadesIntoMainAtTheSpawnPoint()
    {
        TestGame.Boot(0.5f);
        Assert.False(Cursor.visible);
        Assert.Equal(new Vector4(800, 450, 0, 0), Shader.GetGlobalVector("_GameViewRenderTextureSize"));
        Assert.Equal(1, Shader.GetGlobalInt("_RefractionBlurQuality"));

        // One second of real time, then the fade out while time is paused.
        Engine.Run(0.75f);
        FadeRendererFeature fade = RendererFeatureUtils.FindFirstRendererFeatureOfType<FadeRendererFeature>();
        // At 0.75 s the fade must be part-way, neither 0 nor 1, while time is paused and the
        // volume lowered.
        Assert.InRange(fade.FadeAlpha, 0.1f, 0.9f);
        Assert.True(TimeManager.Paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.volume < 1f);

        Engine.Run(1.5f);
        PlayerController player = TestGame.Find<PlayerController>();
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Equal(Quaternion.identity, player.transform.rotation);
        Assert.True(player.CharacterController.CharacterMoveAllowed);
        Assert.False(TimeManager.Paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, fade.FadeAlpha);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void LoadAtASpawnPointWithNoCharacterStillResumesAndFadesIn()
    {
        TestGame.Boot();
        // The scene holds only a SpawnPoint whose id is set to Start, so there is no player to
        // place at it.
        Engine.AddScene("Empty", () => Engine.SetField(new GameObject("Start", typeof(SpawnPoint)).GetComponent<SpawnPoint>(), "id", "Start"));

        _ = SceneUtils.LoadScene("Empty", "Start", 0.5f, 0.5f);
        Engine.Run(2f);

        Assert.NotNull(TestGame.Find<SpawnPoint>());
        Assert.False(TimeManager.Paused);
        Assert.Equal(0f, RendererFeatureUtils.FindFirstRendererFeatureOfType<FadeRendererFeature>().FadeAlpha);
    }

    [Fact]
    public void F1ReloadsSceneZeroAndBootsAgain()
    {
        TestGame.Boot();
        PlayerController firstPlayer = TestGame.Find<PlayerController>();

        Engine.Press("<Keyboard>/f1");
        Engine.Run(0.1f);
        Assert.NotNull(TestGame.Find<InitialLoader>());
        // A destroyed Unity object converts to false, so this shows the first player is gone 0.1 s
        // after the press.
        Assert.False(firstPlayer);

        Engine.Run(3f);
        Assert.Equal(Vector3.zero, TestGame.Find<PlayerController>().transform.position);
    }
}
