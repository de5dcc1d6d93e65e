/*
 * Lists the file names of the scenes in build settings, in build-index order. It looks one up by
 * name with either ordinal or ordinal case-insensitive comparison and returns the first match.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

public static class SceneExtensions
{
    public static IEnumerable<string> GetAllSceneNames()
    {
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            // For example, a scene at Assets/Scenes/Main.unity yields Main.
            yield return Path.GetFileNameWithoutExtension(path);
        }
    }

    public static bool TryGetSceneByName(
        string searchName,
        out string sceneName,
        bool ignoreCase = false)
    {
        foreach (var name in GetAllSceneNames())
        {
            var comparison = ignoreCase
                ? System.StringComparison.OrdinalIgnoreCase
                : System.StringComparison.Ordinal;

            if (name.Equals(searchName, comparison))
            {
                sceneName = name;
                return true;
            }
        }

        // When nothing matches, the out value is empty and the method returns false.
        sceneName = string.Empty;
        return false;
    }
}
