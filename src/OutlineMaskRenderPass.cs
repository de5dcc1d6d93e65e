using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

public class OutlineMaskRenderPass : ScriptableRenderPass
{
    private static readonly int outlineMaskTextureId = Shader.PropertyToID("_OutlineMaskTexture");
    private static readonly int vertexSnappingFactorId = Shader.PropertyToID("_VertexSnappingFactor");

    private const string passName = "OutlineMaskRenderPass";

    private Material outlineMaskMaterial;
    private IEnumerable<Renderer> renderers;

    public void Setup(Material material, IEnumerable<Renderer> renderers)
    {
        outlineMaskMaterial = material;
        this.renderers = renderers;
    }

    // Do the actual rendering.
    public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameContext)
    {
        using var builder = renderGraph.AddRasterRenderPass<PassData>(passName, out var passData);

        UniversalCameraData cameraData = frameContext.Get<UniversalCameraData>();

        // The camera's pixel size holds for a render texture and for the screen alike.
        int width = cameraData.camera.pixelWidth;
        int height = cameraData.camera.pixelHeight;

        // Creates a temporary render texture for "packing" our outlines.
        var descriptor = new RenderTextureDescriptor(width, height, RenderTextureFormat.ARGB32, 0);
        var textureHandle = UniversalRenderer.CreateRenderGraphTexture(renderGraph, descriptor, "OutlineMaskTexture", false);

        UniversalResourceData resourceData = frameContext.Get<UniversalResourceData>();

        builder.SetRenderAttachment(textureHandle, 0, AccessFlags.Write);
        // Nothing in the graph reads the attachment directly, only through the global texture, so
        // culling would otherwise drop it.
        builder.AllowPassCulling(false);
        // Other shaders then read the mask as _OutlineMaskTexture.
        builder.SetGlobalTextureAfterPass(ref textureHandle, outlineMaskTextureId);

        builder.SetRenderFunc((PassData data, RasterGraphContext context) =>
        {
            context.cmd.ClearRenderTarget(true, true, Color.black);

            // Include each 3D object on this render pass.
            HashSet<Renderer> visibleOutlineObjects = new HashSet<Renderer>(renderers);

            foreach (var r in visibleOutlineObjects)
            {
                int submeshIndex = 0;

                // We need to get the snapping factor for each renderer.
                foreach (var m in r.sharedMaterials)
                {
                    // The last material with the property sets the factor for later draws, and the
                    // value carries over to later renderers that lack it.
                    if (m != null && m.HasProperty(vertexSnappingFactorId))
                    {
                        float vertexSnappingFactor = m.GetFloat(vertexSnappingFactorId);
                        outlineMaskMaterial.SetFloat(vertexSnappingFactorId, vertexSnappingFactor);
                    }

                    // Draws the submesh of each material slot, using the mask material each time.
                    context.cmd.DrawRenderer(r, outlineMaskMaterial, submeshIndex++);
                }
            }
        });
    }

    private class PassData
    {
    }
}
