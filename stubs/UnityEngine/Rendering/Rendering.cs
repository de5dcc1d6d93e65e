// Stand-in of Unity's core rendering types (UnityEngine.Rendering), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
        public static RenderPipelineAsset defaultRenderPipeline { get; set; }

        /// <summary>
        /// Only the default pipeline here, while Unity's also picks up the current quality level's
        /// pipeline override.
        /// </summary>
        public static RenderPipelineAsset currentRenderPipeline => defaultRenderPipeline;
    }

    public abstract class RenderPipelineAsset : ScriptableObject
    {
    }

    public class CommandBuffer
    {
    }

    // Draws nothing: the renderer is not rebuilt, passes are only recorded and their functions run.
    public class RasterCommandBuffer
    {
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex = 0)
        {
        }
    }

    public static class CommandBufferPool
    {
        /// <summary>
        /// A new buffer on every call, where Unity hands out pooled buffers that Release returns.
        /// </summary>
        public static CommandBuffer Get(string name) => new();

        public static void Release(CommandBuffer buffer)
        {
        }
    }

    public struct ScriptableRenderContext
    {
        public void ExecuteCommandBuffer(CommandBuffer commandBuffer)
        {
        }
    }

    public class RTHandle
    {
        internal RenderTextureDescriptor descriptor;
        internal bool released;

        public void Release() => released = true;
    }

    public class ProfilingSampler
    {
        public ProfilingSampler(string name)
        {
        }
    }

    public struct ProfilingScope : IDisposable
    {
        /// <summary>
        /// Records no profiling sample, unlike Unity's scope, which begins one here and ends it on
        /// Dispose.
        /// </summary>
        public ProfilingScope(CommandBuffer cmd, ProfilingSampler sampler)
        {
        }

        public void Dispose()
        {
        }
    }

    public abstract class ContextItem
    {
        public abstract void Reset();
    }

    public class ContextContainer
    {
        private readonly Dictionary<Type, ContextItem> items = new();

        public T Get<T>() where T : ContextItem, new()
        {
            if (items.TryGetValue(typeof(T), out ContextItem item))
                return (T)item;
            throw new InvalidOperationException($"{typeof(T).Name} was not created for this frame.");
        }

        // One item per type a frame: creating it again hands back the same item, reset.
        public T Create<T>() where T : ContextItem, new()
        {
            if (items.TryGetValue(typeof(T), out ContextItem item))
            {
                item.Reset();
                return (T)item;
            }
            T created = new();
            items[typeof(T)] = created;
            return created;
        }
    }
}
