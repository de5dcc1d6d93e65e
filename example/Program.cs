/*
 * Runs the game from standard input. It registers the content, loads scene 0 and runs one frame,
 * then reads lines until input ends or Application.quitting fires. Each input command is followed
 * by one Engine.Frame so the scripts see it, while wait runs Engine for a given amount instead.
 * The show commands print what is on screen or one object's transform, and any other line goes to
 * the in-game console.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host: does Unity's part for the game's scripts. It loads scene 0, then reads lines from
/// standard input: wait, press, release, set, collide, show, quit; anything else is typed into the
/// in-game console.
/// </summary>
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        // The flag is checked before each ReadLine, so a quit ends the loop after the current
        // command.
        Application.quitting += () => quit = true;

        GameScenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();

        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Repeated spaces are dropped, so "press  Jump" still has two words; a command missing
            // its arguments throws on words[1] and nothing catches it.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;

            switch (words[0])
            {
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "press":
                    Engine.Press(words[1]);
                    Engine.Frame();
                    break;
                case "release":
                    Engine.Release(words[1]);
                    Engine.Frame();
                    break;
                case "set":
                    Engine.Set(words[1], new Vector2(Number(words[2]), Number(words[3])));
                    Engine.Frame();
                    break;
                case "collide":
                    GameObject target = ObjectUtils.FindByName<GameObject>(words[1], true);
                    // For example, "collide Crate 3" gives (0, -3, 0) at the crate's own position.
                    Engine.Collide(target, Vector3.down * Number(words[2]), target.transform.position);
                    break;
                // This case has to come before the plain "show" case, which would otherwise take a
                // bare "show" too.
                case "show" when words.Length == 1:
                    ShowScreen();
                    break;
                case "show":
                    // The name is cut from the line rather than from words, so names with spaces
                    // work: "show Safe Body".
                    ShowObject(line.Trim().Substring("show ".Length));
                    break;
                default:
                    TypeIntoConsole(line.Trim(), ref quit);
                    break;
            }
        }
    }

    /// <summary>
    /// InvariantCulture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void ShowScreen()
    {
        foreach (Graphic graphic in Object.FindObjectsByType<Graphic>(FindObjectsSortMode.None).Where(g => g.enabled))
        {
            if (graphic is TMP_Text text)
            {
                // Empty texts are skipped, and other graphics are listed only while their alpha is
                // above 0.
                if (text.text.Length > 0)
                    Console.WriteLine($"{text.name}: {text.text}");
            }
            else if (graphic.color.a > 0f)
            {
                Console.WriteLine($"{graphic.name}: image, alpha {graphic.color.a:0.00}");
            }
        }
    }

    private static void ShowObject(string name)
    {
        if (!ObjectUtils.TryFindByName(name, out GameObject go, true))
        {
            Console.WriteLine($"{name}: not found");
            return;
        }
        Transform t = go.transform;
        Console.WriteLine($"{name}: active {go.activeInHierarchy}, position {t.position:0.00}, rotation {t.eulerAngles:0.0}, scale {t.lossyScale:0.00}");
    }

    private static void TypeIntoConsole(string command, ref bool quit)
    {
        ConsoleController console = Object.FindFirstObjectByType<ConsoleController>();
        if (console == null)
        {
            Console.WriteLine("(no console in this scene)");
            // Even without a console, "quit" still ends the loop.
            quit |= command == "quit";
            return;
        }

        TMP_Text output = console.GetComponentInChildren<TMP_Text>(true);
        // The length before Submit marks where the new output starts; for "help", the echo skipped
        // below is 7 characters.
        int shown = output.text.Length;
        console.Submit(command);
        // The console adds "> command" and the reply; the reply is what is printed.
        Console.Write(output.text.Substring(shown).Substring($"> {command}\n".Length));
        Engine.Frame();
    }
}
