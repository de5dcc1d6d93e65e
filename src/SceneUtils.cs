/*
 * Loads scenes by name or path and runs a full transition. The transition pauses time, fades audio
 * and screen out, loads the scene and places the player at a spawn point. It then resumes time and
 * fades back in. It relies on TimeManager pause requests, a FadeRendererFeature found through
 * RendererFeatureUtils, and CoroutineUtils to await fade coroutines from static code.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneUtils
{
    public static IEnumerable<string> GetAllSceneNames()
    {
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            yield return System.IO.Path.GetFileNameWithoutExtension(path);
        }
    }

    public static bool TryGetSceneByName(
        string searchName,
        out string sceneName,
        bool ignoreCase = false)
    {
        foreach (var name in GetAllSceneNames())
        {
            // With ignoreCase set, an exact match is tried first and then an ordinal
            // case-insensitive one. The first scene in build order that matches wins.
            if (name == searchName ||
                ignoreCase && name.Equals(searchName,
                    System.StringComparison.OrdinalIgnoreCase))
            {
                sceneName = name;
                return true;
            }
        }

        sceneName = string.Empty;
        return false;
    }

    public static async Task LoadSceneFullyAsync(string id)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(id);

        // Unity holds an async load at progress 0.9 while activation is disallowed. Activation is
        // allowed once that point is reached, and the loop ends when the load reports done.
        operation.allowSceneActivation = false;

        while (!operation.isDone)
        {
            if (operation.progress >= 0.9f)
                operation.allowSceneActivation = true;

            await Task.Yield();
        }
    }

    public static IEnumerator LoadSceneFully(string id, System.Action onComplete = null)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(id);

        operation.allowSceneActivation = false;

        while (!operation.isDone)
        {
            // Leaves the loop at 0.9, then waits for activation to finish before onComplete.
            if (operation.progress >= 0.9f)
                break;

            yield return null;
        }

        operation.allowSceneActivation = true;

        while (!operation.isDone)
            yield return null;

        onComplete?.Invoke();
    }

    public static async Task LoadScene(string id, string spawnPointId = null, float fadeOutTime = 0f, float fadeInTime = 0f)
    {
        Debug.Log("LoadScene called: " + id + ".");

        ConsoleController.SetConsoleVisible(false);

        // The pause is keyed "SceneUtils", so the later RequestResume clears only this request and
        // leaves other pause requests in force.
        TimeManager.RequestPause("SceneUtils");

        // The audio fade is started without being awaited, so it runs alongside the screen fade
        // that is awaited next.
        CoroutineUtils.RunStaticCoroutineAsync(AudioUtils.AudioListenerVolumeFadeRoutine(1f, 0f, fadeOutTime));
        FadeRendererFeature rf = RendererFeatureUtils.FindFirstRendererFeatureOfType<FadeRendererFeature>();

        await CoroutineUtils.RunStaticCoroutineAsync(rf.FadeRoutine(0f, 1f, fadeOutTime));

        // Time is paused here, so only unscaled delays can finish.
        await AsyncUtils.DelaySecondsUnscaled(0.1f);

        await LoadSceneFullyAsync(id);

        // Velocity and pitch are reset after the load whether or not a spawn point matches.
        CustomCharacterController characterController = ObjectUtils.FindAllByType<CustomCharacterController>().FirstOrDefault();

        if (characterController != null)
        {
            characterController.ResetVelocity();
            characterController.ResetPitch();
        }

        // The spawn point whose Id equals spawnPointId is used. With no match, the character is
        // not moved.
        SpawnPoint spawnPoint = ObjectUtils.FindAllByType<SpawnPoint>().FirstOrDefault((SpawnPoint s) => s.Id == spawnPointId);

        if (spawnPoint != null && characterController != null)
        {
            characterController.Motor.SetPositionAndRotation(spawnPoint.transform.position, spawnPoint.transform.rotation);
            // Yaw and pitch come from the spawn point's world rotation, as its position does.
            characterController.SetYawPitch(spawnPoint.transform.eulerAngles.y, spawnPoint.transform.eulerAngles.x);
        }


        // This delay is unscaled as well, because the pause request is still active.
        await AsyncUtils.DelaySecondsUnscaled(0.1f);

        TimeManager.RequestResume("SceneUtils");

        if (characterController != null)
        {
            characterController.CharacterMoveAllowed = true;
        }

        // Again the audio fade runs without being awaited, while the method awaits only the screen
        // fade-in.
        CoroutineUtils.RunStaticCoroutineAsync(AudioUtils.AudioListenerVolumeFadeRoutine(0f, 1f, fadeInTime));
        await CoroutineUtils.RunStaticCoroutineAsync(rf.FadeRoutine(1f, 0f, fadeInTime));
    }
}
