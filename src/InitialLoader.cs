/*
 * Hides the cursor, waits one unscaled second, then loads the configured scene at the given spawn
 * point through SceneUtils.
 */
using UnityEngine;

public class InitialLoader : MonoBehaviour
{
    [SerializeField] private string sceneName;
    [SerializeField] private string spawnPointId;

    private async void Start()
    {
        Cursor.visible = false;

        // Wait one second until fades properly
        await AsyncUtils.DelaySecondsUnscaled(1.0f);

        await SceneUtils.LoadScene(sceneName, spawnPointId, 0.5f, 0.5f);
    }
}
