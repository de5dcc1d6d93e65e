/*
 * Drives a booted game's player with held keys, mouse deltas and a gamepad stick. It checks where
 * the player and camera end up, the interaction prompt over the safe, and the safe's dial. The
 * asserted angles work out to 0.1° of turn per mouse pixel and 3.6° per dial number, a hundred
 * numbers around the dial. Hold presses a control for some simulated time, releases it and runs
 * one more frame.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    private static void Hold(string path, float seconds)
    {
        Engine.Press(path);
        Engine.Run(seconds);
        Engine.Release(path);
        Engine.Frame();
    }

    private static void Tap(string path, int times)
    {
        for (int i = 0; i < times; i++)
            TestGame.Tap(path);
    }

    [Fact]
    public void WalksOnTheGroundAndLooksByDeviceSensitivity()
    {
        TestGame.Boot();
        Transform player = TestGame.Find<PlayerController>().transform;
        Transform camera = TestGame.Named("Game Camera").transform;

        Hold("<Keyboard>/w", 1f);
        Assert.InRange(player.position.z, 2.9f, 3.1f);

        Engine.Set("<Mouse>/delta", new Vector2(900f, -300f));
        Engine.Frame();
        // 900 px right and 300 px down at 0.1° per pixel give 90° of yaw and 30° of downward
        // pitch.
        Assert.Equal(Quaternion.Euler(30f, 90f, 0f), camera.rotation);

        // Pitch stops short of straight down.
        Engine.Set("<Mouse>/delta", new Vector2(0f, -3000f));
        Engine.Frame();
        // A further 3000 px down would add 300°; pitch is held at 89° instead.
        Assert.Equal(89f, camera.localEulerAngles.x, 3);

        Hold("<Keyboard>/w", 1f);
        // Even looking 89° down and turned to +x, walking stays on the ground: y is 0 and x grows
        // by about 3.
        Assert.Equal(0f, player.position.y);
        Assert.InRange(player.position.x, 2.9f, 3.1f);

        Engine.Set("<Gamepad>/rightStick", new Vector2(1f, 0f));
        Engine.Run(0.5f);
        Engine.Set("<Gamepad>/rightStick", Vector2.zero);
        // Half a second of full right stick turns the player from 90° to about 150°, roughly 120°
        // a second.
        Assert.InRange(player.eulerAngles.y, 145f, 155f);
    }

    [Fact]
    public void NoclipFliesWhereTheCameraLooksAndAStoppedCharacterStays()
    {
        TestGame.Boot();
        PlayerController player = TestGame.Find<PlayerController>();

        Engine.Set("<Mouse>/delta", new Vector2(0f, 300f));
        Engine.Frame();
        player.CharacterController.NoClip = true;
        Hold("<Keyboard>/w", 1f);
        // 300 px up tilts the camera 30° upward; with noclip the height rises, where walking kept
        // y at 0.
        Assert.InRange(player.transform.position.y, 2.9f, 3.1f);

        player.CharacterController.CharacterMoveAllowed = false;
        Vector3 stopped = player.transform.position;
        Hold("<Keyboard>/w", 1f);
        Engine.Set("<Mouse>/delta", new Vector2(500f, 0f));
        Engine.Frame();
        // With movement not allowed, neither W nor a 500 px turn, 50° at the usual rate, moves or
        // rotates the player.
        Assert.Equal(stopped, player.transform.position);
        Assert.Equal(Quaternion.identity, player.transform.rotation);
    }

    [Fact]
    public void PromptFollowsTheSafeAndClearsWhenTurnedAway()
    {
        TestGame.Boot();
        Image hand = TestGame.Named("HandPoint").GetComponent<Image>();
        Transform follow = TestGame.Named("Follow Container").transform;
        OutlineRendererFeature outline = RendererFeatureUtils.FindFirstRendererFeatureOfType<OutlineRendererFeature>();

        Engine.Set("<Mouse>/delta", new Vector2(100f, 0f));
        Engine.Run(1f);
        Assert.Equal(1f, hand.color.a);
        Assert.Equal("Safe", TestGame.Named("Interaction Name Text").GetComponent<TMP_Text>().text);
        Assert.Equal(TestGame.Named("Safe").GetComponentsInChildren<Renderer>(), outline.Renderers);
        // Turned 10 degrees right, the safe is left of the screen centre; home is 60 px below it.
        Assert.True(follow.localPosition.x < -50f);
        Assert.Equal(-60f, follow.localPosition.y, 1);

        // 900 more pixels make 100° in all, so the safe leaves the view and the hand alpha, name
        // and outline clear while the container returns home.
        Engine.Set("<Mouse>/delta", new Vector2(900f, 0f));
        Engine.Run(1f);
        Assert.Equal(0f, hand.color.a);
        Assert.Equal("", TestGame.Named("Interaction Name Text").GetComponent<TMP_Text>().text);
        Assert.Null(outline.Renderers);
        Assert.True(Vector3.Distance(new Vector3(0f, -60f, 0f), follow.localPosition) < 0.01f);
    }

    [Fact]
    public void SafeOpensWithElevenRightEightyNineLeftSevenRight()
    {
        TestGame.Boot();
        Transform camera = TestGame.Named("Game Camera").transform;
        GameObject safeUI = TestGame.Named("Safe UI");

        TestGame.Tap("<Keyboard>/e");
        Assert.True(safeUI.activeSelf);
        Assert.Equal(TestGame.Named("Interaction Position").transform.position, camera.position);
        Assert.True(Input.ActionMap_Interaction_Safe.enabled);
        Assert.False(Input.ActionMap_Player.enabled);

        string log = TestGame.Log(() =>
        {
            // 11 right reaches 11; 22 left gives 11 − 22 = −11, which wraps to 89; 18 right gives
            // 89 + 18 = 107, which wraps to 7. Each tap ticks once, 11 + 22 + 18 = 51 in all.
            Tap("<Keyboard>/rightArrow", 11);
            Tap("<Keyboard>/leftArrow", 22);
            Tap("<Keyboard>/rightArrow", 18);
        });
        Assert.Equal(51, log.Split('\n').Count(l => l.StartsWith("play safe_tick")));
        Assert.Contains("Step 3 correct!", log);
        Assert.Contains("Safe unlocked!", log);
        Assert.False(safeUI.activeSelf);
        Assert.Equal(new Vector3(0f, 1.6f, 0f), camera.position);
        Assert.True(Input.ActionMap_Player.enabled);
        Assert.False(Input.ActionMap_Interaction_Safe.enabled);

        Engine.Run(3f);
        // Three seconds after unlocking, the door is within 1° of −110° about its y axis, and a
        // second E no longer opens the safe UI.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, -110f, 0f), TestGame.Named("Door").transform.localRotation) < 1f);

        TestGame.Tap("<Keyboard>/e");
        Assert.False(safeUI.activeSelf);
    }

    [Fact]
    public void DialWrapsAndANumberReachedTheWrongWayResetsTheCombination()
    {
        TestGame.Boot();
        Transform dial = TestGame.Named("Dial").transform;
        TestGame.Tap("<Keyboard>/e");

        TestGame.Tap("<Keyboard>/leftArrow");
        // One step left from 0 wraps to 99, and 99 × 3.6° = 356.4°.
        Assert.Equal(Quaternion.Euler(0f, 0f, 99 * 3.6f), dial.localRotation);
        TestGame.Tap("<Keyboard>/rightArrow");
        Assert.Equal(Quaternion.identity, dial.localRotation);

        // 11 to the right, then on to 89 still to the right instead of left.
        string log = TestGame.Log(() => Tap("<Keyboard>/rightArrow", 89));
        Assert.Contains("Step 1 correct!", log);
        Assert.EndsWith("Combination reset.", log.Trim());
        // The combination has started over, so turning left from 89 by 82 to 7 confirms no step.
        log = TestGame.Log(() => Tap("<Keyboard>/leftArrow", 82));
        Assert.DoesNotContain("correct", log);

        TestGame.Tap("<Keyboard>/escape");
        Assert.False(TestGame.Named("Safe UI").activeSelf);
        Assert.True(Input.ActionMap_Player.enabled);
    }

    [Fact]
    public void HeldArrowTurnsTheDialEveryTenthOfASecond()
    {
        TestGame.Boot();
        TestGame.Tap("<Keyboard>/e");

        string log = TestGame.Log(() => Hold("<Keyboard>/rightArrow", 1.4f));

        // One turn on the press, then one each 0.1 s once the hold is recognised after 0.4 s.
        Assert.InRange(log.Split('\n').Count(l => l.StartsWith("play safe_tick")), 10, 12);
        // The press gives one turn, then (1.4 − 0.4) / 0.1 = 10 repeats follow, 11 in all, so the
        // dial ends at 11 × 3.6° = 39.6°; the tick count allows one either way.
        Assert.Equal(Quaternion.Euler(0f, 0f, 11 * 3.6f), TestGame.Named("Dial").transform.localRotation);
    }
}
