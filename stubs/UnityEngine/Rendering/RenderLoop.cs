// Stand-in only, no Unity type: the part of URP's frame that the scripts' renderer features see. Each
// active camera gets fresh frame data, the active features enqueue their passes, the passes record
// into a render graph in event order, then the graph runs the recorded raster functions. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine.Rendering.RenderGraphModule;

namespace UnityEngine.Rendering.Universal
{
    internal static class RenderLoop
    {
        internal static void RenderFrame()
        {
            if (GraphicsSettings.currentRenderPipeline is not UniversalRenderPipelineAsset asset)
                return;

            ScriptableRenderer renderer = asset.GetRenderer(0);
            foreach (Camera camera in Object.FindObjectsByType<Camera>(FindObjectsSortMode.None))
            {
                if (camera.isActiveAndEnabled)
                    RenderCamera(renderer, camera);
            }
        }

        private static void RenderCamera(ScriptableRenderer renderer, Camera camera)
        {
            RenderGraph graph = new();
            ContextContainer frameData = new();

            UniversalResourceData resourceData = frameData.Create<UniversalResourceData>();
            resourceData.cameraColor = graph.CreateTexture(new TextureDesc
            {
                name = "_CameraTargetAttachment",
            });

            UniversalCameraData cameraData = frameData.Create<UniversalCameraData>();
            cameraData.camera = camera;

            RenderingData renderingData = new() { cameraData = new CameraData { renderer = renderer } };

            renderer.activeRenderPassQueue.Clear();
            foreach (ScriptableRendererFeature feature in renderer.rendererFeatures.ToList())
            {
                if (feature == null || !feature.isActive)
                    continue;
                try
                {
                    feature.AddRenderPasses(renderer, ref renderingData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            // A screen camera gets an intermediate color texture when any enqueued pass asks for one.
            resourceData.isActiveTargetBackBuffer = camera.targetTexture == null
                && !renderer.activeRenderPassQueue.Any(p => p.requiresIntermediateTexture);

            // OrderBy is stable, so passes of one event keep their enqueue order.
            foreach (ScriptableRenderPass pass in renderer.activeRenderPassQueue.OrderBy(p => p.renderPassEvent).ToList())
            {
                try
                {
                    pass.RecordRenderGraph(graph, frameData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            graph.Execute();
        }
    }
}
