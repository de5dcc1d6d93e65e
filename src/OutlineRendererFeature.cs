/*
 * Enqueues both passes before post-processing, mask first, on any frame when Renderers holds at
 * least one renderer. PlayerController sets Renderers each frame to the focused interactable's
 * renderers, or to null when nothing is focused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Outlines the given renderers: a mask pass draws them, a composite pass draws the outline around
/// the mask.
/// </summary>
public class OutlineRendererFeature : ScriptableRendererFeature
{
    [SerializeField] private Material maskMaterial;
    [SerializeField] private Material compositeMaterial;
    [SerializeField] private Color outlineColor = Color.white;
    [SerializeField] private float outlineWidth = 2f;

    public IEnumerable<Renderer> Renderers { get; set; }

    private OutlineMaskRenderPass maskPass;
    private OutlineCompositeRenderPass compositePass;

    public override void Create()
    {
        maskPass = new() { renderPassEvent = RenderPassEvent.BeforeRenderingPostProcessing };
        compositePass = new() { renderPassEvent = RenderPassEvent.BeforeRenderingPostProcessing };
    }

    public override void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
    {
        // Any() enumerates the sequence afresh each frame; with null or an empty sequence, neither
        // pass runs.
        if (Renderers == null || !Renderers.Any())
            return;

        maskPass.Setup(maskMaterial, Renderers);
        renderer.EnqueuePass(maskPass);

        // Width and colour come from the serialized fields; the mask pass gives the composite its
        // shape.
        compositePass.Setup(compositeMaterial, outlineColor, outlineWidth);
        renderer.EnqueuePass(compositePass);
    }
}
