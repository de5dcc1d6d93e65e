using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.RenderGraphModule.Util;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Same fade blit as the other pass, kept as a separate type so it can be enqueued at a second
/// point in the frame.
/// </summary>
public class FadePostRenderPass : ScriptableRenderPass
{
    private const string passName = "FadeRenderPass";

    private static readonly int fadeAlphaId = Shader.PropertyToID("_FadeAlpha");

    private Material blitMaterial;

    // Temp color target used by the non-render-graph path (allocated in Configure())
    private RTHandle tempTextureHandle;
    private RenderTextureDescriptor tempDescriptor;

    /// <summary>
    /// Must run before the pass executes; a null material throws here.
    /// </summary>
    public void Setup(Material material, float fadeAlpha)
    {
        blitMaterial = material;
        // The alpha lives on the shared material, so both passes using one material would share a
        // value.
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
            // A back-buffer target cannot be read as a texture, so this camera gets no fade.
            Debug.LogError("Skipping render pass. FadeRenderPass requires an intermediate ColorTexture, we can't use the BackBuffer as a texture input.");
            return;
        }

        TextureHandle activeColorTexture = resourceData.activeColorTexture;

        // Create a temp texture with the same descriptor as the active color buffer
        var desc = renderGraph.GetTextureDesc(activeColorTexture);
        desc.name = "CameraColor-FadeRenderPass";
        // The blit writes every pixel, so the new target needs no clear.
        desc.clearBuffer = false;
        TextureHandle tempTexture = renderGraph.CreateTexture(desc);

        // Only records the temp handle; Reset sets it back to the null handle.
        var passData = frameData.Create<FadePostPassData>();
        passData.texture = tempTexture;

        RenderGraphUtils.BlitMaterialParameters parameters = new(
            activeColorTexture,
            tempTexture,
            blitMaterial,
            0
        );
        // A single blit is enough because camera color is redirected to the result below.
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
        // Color-only temp target; depth is not needed for a full-screen blit.
        tempDescriptor.depthBufferBits = 0;
        RenderingUtils.ReAllocateIfNeeded(ref tempTextureHandle, in tempDescriptor,
            FilterMode.Point, TextureWrapMode.Repeat, name: "");
    }

    [System.Obsolete]
    public override void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
    {
        // Without a material from Setup there is nothing to draw.
        if (blitMaterial == null)
            return;

        RTHandle currentCameraColorTarget = renderingData.cameraData.renderer.cameraColorTargetHandle;
        var cmd = CommandBufferPool.Get(passName);

        using (new ProfilingScope(cmd, new ProfilingSampler(passName)))
        {
            // The old path cannot redirect the camera target, so it copies out through the
            // material and plainly back.
            Blit(cmd, currentCameraColorTarget, tempTextureHandle, blitMaterial, 0);
            Blit(cmd, tempTextureHandle, currentCameraColorTarget);
        }

        context.ExecuteCommandBuffer(cmd);
        CommandBufferPool.Release(cmd);
    }

    /// <summary>
    /// Only the old-path texture is owned here; graph textures are freed by the graph.
    /// </summary>
    public void Dispose()
    {
        tempTextureHandle?.Release();
    }

    private class FadePostPassData : ContextItem
    {
        public TextureHandle texture;

        public override void Reset()
        {
            texture = TextureHandle.nullHandle;
        }
    }
}
