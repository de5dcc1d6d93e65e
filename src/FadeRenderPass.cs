using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.RenderGraphModule.Util;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Full-screen pass that blits the camera color through a material carrying a fade alpha, then
/// hands the result on as camera color.
/// </summary>
public class FadeRenderPass : ScriptableRenderPass
{
    private const string passName = "FadeRenderPass";

    private static readonly int fadeAlphaId = Shader.PropertyToID("_FadeAlpha");

    private Material blitMaterial;

    // Temp color target used by the non-render-graph path (allocated in Configure())
    private RTHandle tempTextureHandle;
    private RenderTextureDescriptor tempDescriptor;

    /// <summary>
    /// Call before the pass is enqueued each frame; material must be non-null or SetFloat throws.
    /// </summary>
    public void Setup(Material material, float fadeAlpha)
    {
        blitMaterial = material;
        // The alpha is written to the shared material, so every user of this material sees the
        // last value set here.
        blitMaterial.SetFloat(fadeAlphaId, fadeAlpha);

        // Requests an intermediate colour texture so the camera colour can be read as a blit input
        // instead of the back buffer.
        requiresIntermediateTexture = true;
    }

    // ─── Render Graph path ───────────────────────────────────────────────────

    public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
    {
        var resourceData = frameData.Get<UniversalResourceData>();

        // Bail if we're rendering directly to the back buffer (no blit source available)
        if (resourceData.isActiveTargetBackBuffer)
        {
            // The back buffer cannot be sampled as a blit source, so the fade is skipped for this
            // camera.
            Debug.LogError("Skipping render pass. FadeRenderPass requires an intermediate ColorTexture, we can't use the BackBuffer as a texture input.");
            return;
        }

        TextureHandle activeColorTexture = resourceData.activeColorTexture;

        // Create a temp texture with the same descriptor as the active color buffer
        var desc = renderGraph.GetTextureDesc(activeColorTexture);
        desc.name = "CameraColor-FadeRenderPass";
        // Every pixel is overwritten by the blit, so clearing the new target would be wasted work.
        desc.clearBuffer = false;
        TextureHandle tempTexture = renderGraph.CreateTexture(desc);

        // The context item only records the temp handle; Reset returns it to the null handle
        // between frames.
        var passData = frameData.Create<FadePassData>();
        passData.texture = tempTexture;

        RenderGraphUtils.BlitMaterialParameters parameters = new(
            activeColorTexture,
            tempTexture,
            blitMaterial,
            0
        );
        // One blit into the temp texture; no copy back is needed because camera color is
        // re-pointed below.
        renderGraph.AddBlitPass(parameters, passName);

        // Point camera color at the temp texture so the next pass reads from it
        resourceData.cameraColor = tempTexture;
    }

    // ─── Non-render-graph path ───────────────────────────────────────────────

    [System.Obsolete]
    public override void Configure(CommandBuffer cmd, RenderTextureDescriptor cameraTextureDescriptor)
    {
        // Allocate the temp color texture (needed for RTHandle "old" API path)
        tempDescriptor = cameraTextureDescriptor;
        // The temp target only holds color, so no depth buffer is allocated.
        tempDescriptor.depthBufferBits = 0;
        RenderingUtils.ReAllocateIfNeeded(ref tempTextureHandle, in tempDescriptor,
            FilterMode.Point, TextureWrapMode.Repeat, name: "");
    }

    [System.Obsolete]
    public override void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
    {
        // Setup may not have run yet; without a material there is nothing to blit.
        if (blitMaterial == null)
            return;

        RTHandle currentCameraColorTarget = renderingData.cameraData.renderer.cameraColorTargetHandle;
        var cmd = CommandBufferPool.Get(passName);

        using (new ProfilingScope(cmd, new ProfilingSampler(passName)))
        {
            // Old path cannot swap the camera target, so it blits out through the material and
            // copies the result back.
            Blit(cmd, currentCameraColorTarget, tempTextureHandle, blitMaterial, 0);
            Blit(cmd, tempTextureHandle, currentCameraColorTarget);
        }

        context.ExecuteCommandBuffer(cmd);
        CommandBufferPool.Release(cmd);
    }

    /// <summary>
    /// Releases the temp texture of the old path; render-graph textures are owned by the graph.
    /// </summary>
    public void Dispose()
    {
        tempTextureHandle?.Release();
    }

    private class FadePassData : ContextItem
    {
        public TextureHandle texture;

        public override void Reset()
        {
            texture = TextureHandle.nullHandle;
        }
    }
}
