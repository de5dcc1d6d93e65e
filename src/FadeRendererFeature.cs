using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Fades the screen to black by FadeAlpha, once before post-processing and once after it.
/// </summary>
public class FadeRendererFeature : ScriptableRendererFeature
{
    [SerializeField] private Material material;

    public float FadeAlpha { get; set; }

    private FadeRenderPass fadePass;
    private FadePostRenderPass fadePostPass;

    public override void Create()
    {
        fadePass = new() { renderPassEvent = RenderPassEvent.BeforeRenderingPostProcessing };
        fadePostPass = new() { renderPassEvent = RenderPassEvent.AfterRenderingPostProcessing };
    }

    public override void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
    {
        fadePass.Setup(material, FadeAlpha);
        renderer.EnqueuePass(fadePass);

        fadePostPass.Setup(material, FadeAlpha);
        renderer.EnqueuePass(fadePostPass);
    }

    /// <summary>
    /// Runs in unscaled time, since scene loads fade while the game is paused.
    /// </summary>
    public IEnumerator FadeRoutine(float from, float to, float duration)
    {
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            FadeAlpha = Mathf.Lerp(from, to, elapsedTime / duration);
            elapsedTime += Time.unscaledDeltaTime;

            yield return null;
        }

        FadeAlpha = to;
    }
}
