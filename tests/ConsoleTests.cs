/*
 * Exercises the console at two levels. CommandParser is tested on its own, with templates whose
 * placeholders turn words into typed handler arguments. DebugCommands are run against a booted
 * game, where each reply echoes the applied value or gives an error text. TimeManager's state is
 * static, so its tests leave it unpaused at timeScale 1.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UniversalScreenSpaceReflection;
using Xunit;

public class CommandParserTests
{
    [Fact]
    public void PlaceholdersConvertTheirArguments()
    {
        CommandParser parser = new();
        parser.RegisterCommand("set <string> <int> <float> <bool>", (string s, int i, float f, bool b) => $"{s}|{i}|{f}|{b}");
        parser.RegisterCommand("flag <bool>", (bool b) => $"{b}");

        // "0,5" is read as 0.5, "1" and "0" as true and false, and the upper-case SET still
        // matches the lower-case template.
        Assert.Equal("a|3|0.5|True", parser.ExecuteCommand("set a 3 0,5 1"));
        Assert.Equal("x|-2|1.25|False", parser.ExecuteCommand("SET x -2 1.25 false"));
        Assert.Equal("False", parser.ExecuteCommand("flag 0"));
        Assert.Equal("True", parser.ExecuteCommand("flag true"));
    }

    [Fact]
    public void UnknownCommandsAndBadArgumentsGetErrorReplies()
    {
        CommandParser parser = new();
        parser.RegisterCommand("vsync <int>", (int value) => $"vsync {value}");
        parser.RegisterCommand("run <string>", (string name) => { });

        Assert.Equal("Unknown command or invalid format.", parser.ExecuteCommand("frobnicate"));
        // An extra word means no template matches, giving the unknown reply, while "abc" fits the
        // vsync template but fails the int conversion, giving the error prefix instead.
        Assert.Equal("Unknown command or invalid format.", parser.ExecuteCommand("vsync 1 2"));
        Assert.StartsWith("Error executing command: ", parser.ExecuteCommand("vsync abc"));
        // A handler without a reply echoes its template with the values filled in.
        Assert.Equal("run fast", parser.ExecuteCommand("run fast"));
    }

    [Fact]
    public void QuotedArgumentReachesTheHandlerWithoutQuotes()
    {
        CommandParser parser = new();
        string received = null;
        parser.RegisterCommand("give <string> <int>", (string id, int count) => received = $"{id}:{count}");

        parser.ExecuteCommand("give \"old key\" 2");

        Assert.Equal("old key:2", received);
    }

    [Fact]
    public void HandlerErrorIsRepliedWithItsOwnMessage()
    {
        CommandParser parser = new();
        parser.RegisterCommand("boom", () => throw new InvalidOperationException("the fuse is wet"));

        Assert.Equal("Error executing command: the fuse is wet", parser.ExecuteCommand("boom"));
    }
}

public class ConsoleTests
{
    [Fact]
    public void GiveAddsToThePlayersInventory()
    {
        TestGame.Boot();

        Assert.Equal("player inventory add medkit 3", DebugCommands.ParseAndExecute("give medkit 3"));
        // With no count given, one item is added, so the medkits total 3 + 1 = 4.
        TestGame.Command("give medkit");
        TestGame.Command("give \"old key\" 2");

        Inventory inventory = TestGame.Find<PlayerController>().Inventory;
        Assert.Equal(4, inventory.GetItemCount("medkit"));
        Assert.Equal(2, inventory.GetItemCount("old key"));
    }

    [Fact]
    public void CommandsActOnTheRunningGame()
    {
        TestGame.Boot();
        CustomCharacterController character = TestGame.Find<PlayerController>().CharacterController;
        Light light = TestGame.Find<Flashlight>().Light;

        // Replies echo the value as applied: "HIGH" comes back as "high" and sets the global to 2
        // (it is 1 after boot), "0,5" comes back as 0.5, and noclip and debug with no argument
        // report True.
        Assert.Equal("vsync 1", TestGame.Command("vsync 1"));
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal("noclip True", TestGame.Command("noclip"));
        Assert.True(character.NoClip);
        Assert.Equal("refraction high", TestGame.Command("refraction HIGH"));
        Assert.Equal(2, Shader.GetGlobalInt("_RefractionBlurQuality"));
        Assert.Equal("mousesens 2.5", TestGame.Command("mousesens 2.5"));
        // Without an argument, mousesens reports the current value, 2.5 from the line before.
        Assert.Equal("mousesens 2.5", TestGame.Command("mousesens"));
        Assert.Equal("controllersens 0.5", TestGame.Command("controllersens 0,5"));
        Assert.Equal(0.5f, character.LookSensitivityController);
        // Turning the ref reflection off deactivates the object named Reflection Ref (Sphere); the
        // next command turns it back on.
        Assert.Equal("reflection ref False", TestGame.Command("reflection ref false"));
        Assert.False(TestGame.Named("Reflection Ref (Sphere)").activeSelf);
        Assert.Equal("reflection ref True", TestGame.Command("reflection ref true"));
        Assert.Equal("ssr False", TestGame.Command("ssr 0"));
        Assert.False(RendererFeatureUtils.FindFirstRendererFeatureOfType<ScreenSpaceReflection>().isActive);
        Assert.Equal("fade 0.5", TestGame.Command("fade 0.5"));
        Assert.Equal(0.5f, RendererFeatureUtils.FindFirstRendererFeatureOfType<FadeRendererFeature>().FadeAlpha);
        Assert.Equal("flashlight intensity 5", TestGame.Command("flashlight intensity 5"));
        Assert.Equal("flashlight range 20", TestGame.Command("flashlight range 20"));
        Assert.Equal((5f, 20f), (light.intensity, light.range));
        Assert.Equal("debug True", TestGame.Command("debug"));
        Assert.True(TestGame.Find<DebugPanelController>().Visible);
        Assert.Equal("All setting preferences deleted", TestGame.Command("settings deleteall"));

        GameObject oldPlayer = TestGame.Find<PlayerController>().gameObject;
        // Lower-case main still loads the Main scene; after 1 s the old player is destroyed and a
        // new one exists.
        Assert.Equal("loadscene Main", TestGame.Command("loadscene main"));
        Engine.Run(1f);
        Assert.False(oldPlayer);
        Assert.NotNull(TestGame.Find<PlayerController>());

        bool quit = false;
        Action onQuit = () => quit = true;
        // The handler is removed before the assert, so no later test fires it.
        Application.quitting += onQuit;
        TestGame.Command("quit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void ValuesAreClampedAndBadInputGetsErrorReplies()
    {
        TestGame.Boot();

        // 20 is clamped to 10 and echoed with three decimals; volume 2 is clamped to 1.
        Assert.Equal("timescale 10.000", TestGame.Command("timescale 20"));
        Assert.Equal(10f, Time.timeScale);
        Assert.Equal("volume 1", TestGame.Command("volume 2"));
        // An int outside 0 to 2 gets a range message, while text that is not an int fails
        // conversion and gets the error prefix.
        Assert.Equal("vsync must be 0, 1, or 2", TestGame.Command("vsync 5"));
        Assert.StartsWith("Error executing command: ", TestGame.Command("vsync abc"));
        Assert.Equal("refraction quality must be 'low', 'medium', or 'high'", TestGame.Command("refraction ultra"));
        Assert.Equal("Scene not found: nowhere", TestGame.Command("loadscene nowhere"));
        Assert.Equal("Unknown command or invalid format.", TestGame.Command("frobnicate"));
    }

    [Fact]
    public void BackquoteTogglesTheConsoleAndALoadHidesIt()
    {
        TestGame.Boot();
        GameObject consoleUI = TestGame.Named("Console UI");

        TestGame.Tap("<Keyboard>/backquote");
        Assert.True(consoleUI.activeSelf);

        TestGame.Command("loadscene main");
        // The console is hidden as soon as the load command runs, before any simulated time
        // passes; the run after it lets the load go on.
        Assert.False(consoleUI.activeSelf);
        Engine.Run(1f);
    }
}

public class TimeManagerTests
{
    [Fact]
    public void StaysPausedWhileAnyIdAsksForAPause()
    {
        TimeManager.RequestPause("menu");
        TimeManager.RequestPause("load");
        TimeManager.RequestResume("menu");
        // Values are captured before the last resume and asserted after it, so the static
        // TimeManager is unpaused even when an assert fails.
        bool pausedWhileLoadAsks = TimeManager.Paused;
        float scaleWhileLoadAsks = Time.timeScale;
        TimeManager.RequestResume("load");

        Assert.True(pausedWhileLoadAsks);
        Assert.Equal(0f, scaleWhileLoadAsks);
        Assert.False(TimeManager.Paused);
    }

    [Fact]
    public void UnpausedTimeScaleIsAppliedOnResume()
    {
        TimeManager.RequestPause("menu");
        // A scale set while paused is stored, leaving timeScale at 0, and takes effect on resume;
        // it is set back to 1 before the asserts.
        TimeManager.SetUnpausedTimeScale(2f);
        float scaleWhilePaused = Time.timeScale;
        TimeManager.RequestResume("menu");
        float scaleAfterResume = Time.timeScale;
        TimeManager.SetUnpausedTimeScale(1f);

        Assert.Equal(0f, scaleWhilePaused);
        Assert.Equal(2f, scaleAfterResume);
    }
}
