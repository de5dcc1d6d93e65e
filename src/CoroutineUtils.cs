using System.Collections;
using System.Threading.Tasks;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UIElements;

public static class CoroutineUtils
{
    public static async Task RunStaticCoroutineAsync(IEnumerator coroutine)
    {

        // A temporary host object lets static code run a coroutine; it is destroyed one second
        // after the coroutine ends.
        GameObject obj = new("CoroutineDummy");

        await obj.AddComponent<CoroutineDummy>().RunCoroutineAsync(coroutine);

        Object.Destroy(obj, 1f);
    }

    private class CoroutineDummy : MonoBehaviour
    {

    }
}
