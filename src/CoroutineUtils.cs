/*
 * Lets async code await Unity coroutines. A coroutine is started on a MonoBehaviour inside a
 * wrapper that completes a TaskCompletionSource when it finishes.
 */
using System.Collections;
using System.Threading.Tasks;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UIElements;

public static class CoroutineUtils
{
    public static async Task RunStaticCoroutineAsync(IEnumerator coroutine)
    {

        // Static callers have no MonoBehaviour to start coroutines on, so a host object is created
        // and then destroyed one second after completion.
        GameObject obj = new("CoroutineDummy");

        await obj.AddComponent<CoroutineDummy>().RunCoroutineAsync(coroutine);

        Object.Destroy(obj, 1f);
    }

    public static Task RunCoroutineAsync(this MonoBehaviour behaviour, IEnumerator coroutine)
    {
        TaskCompletionSource completion = new();
        behaviour.StartCoroutine(RunAndComplete(coroutine, completion));
        return completion.Task;
    }

    private static IEnumerator RunAndComplete(IEnumerator coroutine, TaskCompletionSource completion)
    {
        // Yielding the enumerator runs it as a nested coroutine, so the result is set only after
        // it finishes.
        yield return coroutine;
        completion.SetResult();
    }

    private class CoroutineDummy : MonoBehaviour
    {

    }
}
