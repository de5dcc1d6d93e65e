// Stand-in of the Universal Render Pipeline's types (UnityEngine.Rendering.Universal), written for this project's scripts; not Unity's code.
using System.Collections.Generic;
using UnityEngine.Rendering.RenderGraphModule;

namespace UnityEngine.Rendering.Universal
{
    public enum RenderPassEvent
    {
        AfterRenderingOpaques = 300,
        BeforeRenderingPostProcessing = 550,
        AfterRenderingPostProcessing = 600,
    }

    public struct CameraData
    {
        public ScriptableRenderer renderer;
    }

    public struct RenderingData
    {
        public CameraData cameraData;
    }

    public class UniversalResourceData : ContextItem
    {
        public bool isActiveTargetBackBuffer { get; internal set; }

        public TextureHandle cameraColor { get; set; }

        public TextureHandle activeColorTexture => cameraColor;

        public override void Reset()
        {
            isActiveTargetBackBuffer = false;
            cameraColor = TextureHandle.nullHandle;
        }
    }

    public class UniversalCameraData : ContextItem
    {
        public Camera camera;

        public override void Reset()
        {
            camera = null;
        }
    }

    public abstract class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent { get; set; } = RenderPassEvent.AfterRenderingOpaques;

        public bool requiresIntermediateTexture { get; set; }

        public virtual void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
        {
        }

        [System.Obsolete("The render graph path is used; this one is never run.")]
        public virtual void Configure(CommandBuffer cmd, RenderTextureDescriptor cameraTextureDescriptor)
        {
        }

        [System.Obsolete("The render graph path is used; this one is never run.")]
        public virtual void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
        {
        }

        /// <summary>
        /// Copies nothing here, while Unity's Blit draws the source into the destination through
        /// the material.
        /// </summary>
        protected void Blit(CommandBuffer cmd, RTHandle source, RTHandle destination, Material material = null, int passIndex = 0)
        {
        }
    }

    public abstract class ScriptableRendererFeature : ScriptableObject
    {
        public bool isActive { get; private set; } = true;

        public abstract void Create();

        public abstract void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData);

        public void SetActive(bool active) => isActive = active;
    }

    public abstract class ScriptableRenderer
    {
        internal readonly List<ScriptableRenderPass> activeRenderPassQueue = new();

        internal ScriptableRenderer(IEnumerable<ScriptableRendererFeature> features)
        {
            rendererFeatures = new(features);
        }

        // Non-public, as in URP: RendererFeatureUtils reads it by reflection under this name.
        internal List<ScriptableRendererFeature> rendererFeatures { get; }

        /// <summary>
        /// One handle made once and never resized, whereas Unity's refers to each camera's current
        /// color target.
        /// </summary>
        public RTHandle cameraColorTargetHandle { get; } = new();

        public void EnqueuePass(ScriptableRenderPass pass) => activeRenderPassQueue.Add(pass);
    }

    public class UniversalRenderer : ScriptableRenderer
    {
        internal UniversalRenderer(IEnumerable<ScriptableRendererFeature> features) : base(features)
        {
        }

        /// <summary>
        /// Keeps only the name and clear flag, dropping the descriptor's size and format that Unity
        /// builds the texture from.
        /// </summary>
        public static TextureHandle CreateRenderGraphTexture(RenderGraph renderGraph, RenderTextureDescriptor desc, string name, bool clear) =>
            renderGraph.CreateTexture(new TextureDesc { name = name, clearBuffer = clear });
    }

    // Stands for what the pipeline asset file holds: one renderer with these features.
    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        private readonly ScriptableRenderer renderer;

        public UniversalRenderPipelineAsset(params ScriptableRendererFeature[] rendererFeatures)
        {
            renderer = new UniversalRenderer(rendererFeatures);
            foreach (ScriptableRendererFeature feature in rendererFeatures)
                feature.Create();
        }

        public ScriptableRenderer GetRenderer(int index) => index == 0 ? renderer : throw new System.ArgumentOutOfRangeException(nameof(index));
    }

    public static class RenderingUtils
    {
        public static bool ReAllocateIfNeeded(ref RTHandle handle, in RenderTextureDescriptor descriptor, FilterMode filterMode,
            TextureWrapMode wrapMode, string name)
        {
            // Compares only width, height and depth bits, ignoring filter mode, wrap mode and
            // name, which Unity's version also checks.
            if (handle != null && !handle.released && handle.descriptor.width == descriptor.width && handle.descriptor.height == descriptor.height
                && handle.descriptor.depthBufferBits == descriptor.depthBufferBits)
                return false;
            handle = new RTHandle { descriptor = descriptor };
            return true;
        }
    }
}
