// Stand-in of Unity's render graph (UnityEngine.Rendering.RenderGraphModule), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.RenderGraphModule
{
    [Flags]
    public enum AccessFlags { Write = 2 }

    public delegate void BaseRenderFunc<PassData, ContextType>(PassData data, ContextType context);

    public struct TextureHandle
    {
        internal int id;

        public static TextureHandle nullHandle => default;
    }

    public struct TextureDesc
    {
        public string name;
        public bool clearBuffer;
    }

    public struct RasterGraphContext
    {
        public RasterCommandBuffer cmd;
    }

    public interface IRasterRenderGraphBuilder : IDisposable
    {
        void SetRenderAttachment(TextureHandle texture, int index, AccessFlags flags);

        void AllowPassCulling(bool value);

        void SetGlobalTextureAfterPass(ref TextureHandle texture, int propertyId);

        void SetRenderFunc<PassData>(BaseRenderFunc<PassData, RasterGraphContext> renderFunc) where PassData : class, new();
    }

    // Records passes and their texture descriptions; Execute runs the raster passes' render functions in order.
    public class RenderGraph
    {
        private readonly List<TextureDesc> textures = new() { default };
        private readonly List<RasterPass> passes = new();

        public TextureDesc GetTextureDesc(TextureHandle texture)
        {
            if (texture.id <= 0 || texture.id >= textures.Count)
                throw new ArgumentException("The texture handle is not valid in this graph.");
            return textures[texture.id];
        }

        public TextureHandle CreateTexture(TextureDesc desc)
        {
            textures.Add(desc);
            return new TextureHandle { id = textures.Count - 1 };
        }

        public IRasterRenderGraphBuilder AddRasterRenderPass<PassData>(string passName, out PassData passData) where PassData : class, new()
        {
            passData = new PassData();
            RasterPass pass = new(passData);
            passes.Add(pass);
            return pass;
        }

        internal void Execute()
        {
            foreach (RasterPass pass in passes)
            {
                try
                {
                    pass.render?.Invoke(new RasterGraphContext { cmd = new RasterCommandBuffer() });
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private sealed class RasterPass : IRasterRenderGraphBuilder
        {
            private readonly object data;
            internal Action<RasterGraphContext> render;

            internal RasterPass(object data)
            {
                this.data = data;
            }

            /// <summary>
            /// Ignored here, while Unity's builder records the texture as the pass's color
            /// attachment at that index.
            /// </summary>
            public void SetRenderAttachment(TextureHandle texture, int index, AccessFlags flags)
            {
            }

            /// <summary>
            /// Ignored: this stub culls no pass, while Unity may cull a pass whose outputs go
            /// unused unless culling is turned off.
            /// </summary>
            public void AllowPassCulling(bool value)
            {
            }

            /// <summary>
            /// Ignored here, while Unity binds the texture as a global shader property once the
            /// pass has run.
            /// </summary>
            public void SetGlobalTextureAfterPass(ref TextureHandle texture, int propertyId)
            {
            }

            public void SetRenderFunc<PassData>(BaseRenderFunc<PassData, RasterGraphContext> renderFunc) where PassData : class, new() =>
                render = context => renderFunc((PassData)data, context);

            public void Dispose()
            {
            }
        }
    }
}

namespace UnityEngine.Rendering.RenderGraphModule.Util
{
    public static class RenderGraphUtils
    {
        public struct BlitMaterialParameters
        {
            public BlitMaterialParameters(TextureHandle source, TextureHandle destination, Material material, int pass)
            {
            }
        }

        // Nothing is drawn, so a blit pass needs no recording.
        public static void AddBlitPass(this RenderGraph graph, BlitMaterialParameters parameters, string passName)
        {
        }
    }
}
