using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.RenderGraphModule.Util;
using UnityEngine.Rendering.Universal;

public class OutlineCompositeRenderPass : ScriptableRenderPass
{
    private static readonly int outlineColorId = Shader.PropertyToID("_OutlineColor");
    private static readonly int outlineWidthId = Shader.PropertyToID("_OutlineWidth");

    private const string passName = "OutlineCompositeRenderPass";

    private Material blitMaterial;

    public void Setup(Material material, Color outlineColor, float outlineWidth)
    {
        blitMaterial = material;

        material.SetVector(outlineColorId, outlineColor);
        material.SetFloat(outlineWidthId, outlineWidth);

        // Requests an intermediate colour texture so the camera colour can be read as a blit input
        // instead of the back buffer.
        requiresIntermediateTexture = true;
    }

    // Do the actual rendering.
    public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameContext)
    {
        UniversalResourceData resourceData = frameContext.Get<UniversalResourceData>();

        if (resourceData.isActiveTargetBackBuffer)
        {
            Debug.LogError($"Skipping render pass. {passName} requires an intermediate ColorTexture, we can't use the BackBuffer as a texture input.");
            return;
        }

        var source = resourceData.activeColorTexture;

        // In the Blit render pass we cannot use the current pass color attachment as input. As such we need to create an intermediate texture
        // that we render to, and then blit back once rendering is done.
        var destinationDesc = renderGraph.GetTextureDesc(source);
        destinationDesc.name = $"CameraColor-{passName}";
        // Not cleared because the blit writes every pixel anyway.
        destinationDesc.clearBuffer = false;

        TextureHandle destination = renderGraph.CreateTexture(destinationDesc);

        RenderGraphUtils.BlitMaterialParameters parameters = new(source, destination, blitMaterial, 0);
        renderGraph.AddBlitPass(parameters, passName);

        // Blit back so that camera color has the results of this render script.
        resourceData.cameraColor = destination;
    }
}
