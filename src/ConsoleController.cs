using TMPro;
using UnityEngine;

/// <summary>
/// The debug console: its input field submits commands to DebugCommands and the replies are added
/// to the output text.
/// </summary>
public class ConsoleController : MonoBehaviour
{
    [SerializeField] private GameObject consoleUI;
    [SerializeField] private TMP_Text outputText;

    public static void SetConsoleVisible(bool visible)
    {
        ConsoleController console = FindFirstObjectByType<ConsoleController>();
        if (console == null)
            return;

        console.consoleUI.SetActive(visible);
    }

    private void Update()
    {
        // Legacy input, like BuildManager's restart key, so the console works whatever map is on.
        if (UnityEngine.Input.GetKeyDown(KeyCode.BackQuote))
            SetConsoleVisible(!consoleUI.activeSelf);
    }

    public void Submit(string command)
    {
        string reply = DebugCommands.ParseAndExecute(command);
        outputText.text += $"> {command}\n{reply}\n";
    }
}
