/*
 * Exposes one entry point that hands a console line to a shared CommandParser. All commands are
 * registered in the static constructor, which runs once before the first call. The handlers read
 * or change runtime settings and scene objects: time scale, vsync, audio volume, saved
 * preferences, a shader global, renderer features, and the player's controller, inventory and
 * flashlight. Each handler replies with the resulting state or a rejection message, and an
 * exception inside a handler comes back from the parser as an error reply.
 */
using System.Linq;
using UnityEngine;

public static class DebugCommands
{
    private static readonly CommandParser parser;

    /// <summary>
    /// Returns a reply string for any input, including the parser's unknown-command message.
    /// </summary>
    public static string ParseAndExecute(string input)
    {
        return parser.ExecuteCommand(input);
    }

    static DebugCommands()
    {
        parser = new CommandParser();

        parser.RegisterCommand("loadscene <string>", (string name) =>
        {
            // On a miss nothing is loaded, and the reply echoes the name as typed, without its
            // quotes.
            if (!SceneExtensions.TryGetSceneByName(name, out var scene, true))
                return $"Scene not found: {name}";

            SceneUtils.LoadScene(scene);
            return $"loadscene {scene}";
        });

        parser.RegisterCommand("timescale <float>", (float value) =>
        {
            // Clamped to 0..10, so "timescale 25" sets 10 and replies "timescale 10.000", read
            // back from TimeManager with three decimals.
            TimeManager.SetUnpausedTimeScale(Mathf.Clamp(value, 0f, 10f));
            return $"timescale {TimeManager.UnpausedTimeScale:0.000}";
        });

        // Returns nothing, so the parser replies with the template text "quit".
        parser.RegisterCommand("quit", () =>
        {
            Application.Quit();
        });

        parser.RegisterCommand("vsync <int>", (int value) =>
        {
            // Out-of-range values are rejected without touching QualitySettings.
            if (value < 0 || value > 2)
                return "vsync must be 0, 1, or 2";

            QualitySettings.vSyncCount = value;
            return $"vsync {QualitySettings.vSyncCount}";
        });

        parser.RegisterCommand("volume <float>", (float value) =>
        {
            // "volume 1,5" parses as 1.5 and is clamped to 1.
            AudioListener.volume = Mathf.Clamp(value, 0f, 1f);
            return $"volume {AudioListener.volume}";
        });

        parser.RegisterCommand("settings deleteall", () =>
        {
            PlayerPrefs.DeleteAll();
            return "All setting preferences deleted";
        });

        parser.RegisterCommand("debug", () =>
        {
            // With no panel in the scene, the lookup yields null and the property access throws,
            // which the parser turns into an error reply.
            var panel = Object.FindFirstObjectByType<DebugPanelController>();
            panel.Visible = !panel.Visible;
            return $"debug {panel.Visible}";
        });

        parser.RegisterCommand("noclip", () =>
        {
            var player = Object.FindFirstObjectByType<PlayerController>();
            player.CharacterController.NoClip = !player.CharacterController.NoClip;
            return $"noclip {player.CharacterController.NoClip}";
        });

        parser.RegisterCommand("refraction <string>", (string quality) =>
        {
            int level;
            // The parser's case-insensitivity covers only matching, so "HIGH" arrives as typed and
            // is lowercased here; the reply uses the lowercase form too.
            switch (quality.ToLowerInvariant())
            {
                case "low": level = 0; break;
                case "medium": level = 1; break;
                case "high": level = 2; break;
                default: return "refraction quality must be 'low', 'medium', or 'high'";
            }

            // Low, medium and high map to 0, 1 and 2 on a global shader property, which every
            // shader reading it sees.
            Shader.SetGlobalInt("_RefractionBlurQuality", level);
            return $"refraction {quality.ToLowerInvariant()}";
        });

        // Without an argument these commands only report the current value; the <float> forms set
        // it with no range check.
        parser.RegisterCommand("mousesens", () =>
        {
            var player = Object.FindFirstObjectByType<PlayerController>();
            return $"mousesens {player.CharacterController.LookSensitivityMouse}";
        });

        parser.RegisterCommand("mousesens <float>", (float value) =>
        {
            var player = Object.FindFirstObjectByType<PlayerController>();
            player.CharacterController.LookSensitivityMouse = value;
            return $"mousesens {player.CharacterController.LookSensitivityMouse}";
        });

        parser.RegisterCommand("controllersens", () =>
        {
            var player = Object.FindFirstObjectByType<PlayerController>();
            return $"controllersens {player.CharacterController.LookSensitivityController}";
        });

        parser.RegisterCommand("controllersens <float>", (float value) =>
        {
            var player = Object.FindFirstObjectByType<PlayerController>();
            player.CharacterController.LookSensitivityController = value;
            return $"controllersens {player.CharacterController.LookSensitivityController}";
        });

        parser.RegisterCommand("reflection ref <bool>", (bool value) =>
        {
            // <bool> accepts true, false or an integer, so "reflection ref 0" deactivates the
            // object; the reply reports activeSelf after the change.
            if (ObjectUtils.TryFindByName<GameObject>("Reflection Ref (Sphere)", out var reflectionRef, true))
            {
                reflectionRef.SetActive(value);
                return $"reflection ref {reflectionRef.activeSelf}";
            }
            return "reflection ref object not found.";
        });


        parser.RegisterCommand("ssr <bool>", (bool value) =>
        {
            var ssr = RendererFeatureUtils.FindFirstRendererFeatureOfType<UniversalScreenSpaceReflection.ScreenSpaceReflection>();

            ssr.SetActive(value);
            return $"ssr {ssr.isActive}";
        });


        parser.RegisterCommand("fade <float>", (float value) =>
        {
            var fadeRender = RendererFeatureUtils.FindFirstRendererFeatureOfType<FadeRendererFeature>();

            // The value is passed through unclamped.
            fadeRender.FadeAlpha = value;
            return $"fade {fadeRender.FadeAlpha}";
        });

        // "give sword" matches the one-argument form below with a count of 1, while "give sword 3"
        // or give "rusty key" 3 matches here; the quotes let an id contain spaces.
        parser.RegisterCommand("give <string> <int>", (string id, int count) =>
        {
            var player = Object.FindFirstObjectByType<PlayerController>();
            player.Inventory.AddItem(id, count);
            return $"player inventory add {id} {count}";
        });

        parser.RegisterCommand("give <string>", (string id) =>
        {
            var player = Object.FindFirstObjectByType<PlayerController>();
            player.Inventory.AddItem(id, 1);
            return $"player inventory add {id} 1";
        });

        parser.RegisterCommand("flashlight intensity", () =>
        {
            // Uses the first Flashlight found and replies with a message, not an error, when there
            // is none.
            var flashlight = ObjectUtils.FindAllByType<Flashlight>().FirstOrDefault();
            if (flashlight == null)
                return "No flashlight found.";

            return $"flashlight intensity {flashlight.Light.intensity}";
        });

        parser.RegisterCommand("flashlight intensity <float>", (float value) =>
        {
            var flashlight = ObjectUtils.FindAllByType<Flashlight>().FirstOrDefault();
            if (flashlight == null)
                return "No flashlight found.";

            flashlight.Light.intensity = value;
            return $"flashlight intensity {flashlight.Light.intensity}";
        });

        parser.RegisterCommand("flashlight intensity", () =>
        {
            var flashlight = ObjectUtils.FindAllByType<Flashlight>().FirstOrDefault();
            if (flashlight == null)
                return "No flashlight found.";

            return $"flashlight intensity {flashlight.Light.intensity}";
        });

        parser.RegisterCommand("flashlight intensity <float>", (float value) =>
        {
            var flashlight = ObjectUtils.FindAllByType<Flashlight>().FirstOrDefault();
            if (flashlight == null)
                return "No flashlight found.";

            flashlight.Light.intensity = value;
            return $"flashlight intensity {flashlight.Light.intensity}";
        });

        parser.RegisterCommand("flashlight range", () =>
        {
            var flashlight = ObjectUtils.FindAllByType<Flashlight>().FirstOrDefault();
            if (flashlight == null)
                return "No flashlight found.";

            return $"flashlight range {flashlight.Light.range}";
        });

        parser.RegisterCommand("flashlight range <float>", (float value) =>
        {
            var flashlight = ObjectUtils.FindAllByType<Flashlight>().FirstOrDefault();
            if (flashlight == null)
                return "No flashlight found.";

            // Only that first flashlight's range changes.
            flashlight.Light.range = value;
            return $"flashlight range {flashlight.Light.range}";
        });
    }
}
