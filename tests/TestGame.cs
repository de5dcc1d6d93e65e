using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's scenes as the host does, and drives them as its input lines do.
/// </summary>
internal static class TestGame
{
    public static void Boot(float seconds = 3f)
    {
        Engine.Reset();
        // Game statics outlive a scene: the notebook's pages and a pause left by an unfinished load.
        typeof(NotebookDraw).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(NotebookDraw).GetField("currentPageIndex", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        TimeManager.RequestResume("SceneUtils");
        TimeManager.SetUnpausedTimeScale(1f);

        GameScenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Run(seconds);
    }

    public static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    public static GameObject Named(string name) => ObjectUtils.FindByName<GameObject>(name, true);

    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Types a command into the console and returns the reply it shows.
    /// </summary>
    public static string Command(string command)
    {
        ConsoleController console = Find<ConsoleController>();
        console.Submit(command);
        return console.GetComponentInChildren<TMP_Text>(true).text.TrimEnd('\n').Split('\n').Last();
    }

    public static void Tap(string path)
    {
        Engine.Press(path);
        Engine.Frame();
        Engine.Release(path);
        Engine.Frame();
    }

    /// <summary>
    /// What the game logs while the action runs: Debug lines and the sounds played.
    /// </summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
