/*
 * Provides awaitable delays counted in Unity frame time. Each loop adds one frame's delta and
 * yields, until the total reaches the requested seconds. The unscaled variant keeps counting while
 * Time.timeScale is zero.
 */
using System.Threading.Tasks;
using UnityEngine;

public static class AsyncUtils
{
    public static async Task DelaySeconds(float seconds)
    {
        float elapsedTime = 0f;
        while (elapsedTime < seconds)
        {
            elapsedTime += Time.deltaTime;
            await Task.Yield();
        }
    }

    public static async Task DelaySecondsUnscaled(float seconds)
    {
        float elapsedTime = 0f;
        while (elapsedTime < seconds)
        {
            elapsedTime += Time.unscaledDeltaTime;
            await Task.Yield();
        }
    }
}
