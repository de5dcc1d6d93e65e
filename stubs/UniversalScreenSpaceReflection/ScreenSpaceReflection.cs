// Stand-in of the UniversalScreenSpaceReflection package's renderer feature, written for this project's scripts; not that package's code.
using UnityEngine.Rendering.Universal;

namespace UniversalScreenSpaceReflection
{
    // The reflections are not drawn here, so the feature adds no passes; only its active flag matters.
    public class ScreenSpaceReflection : ScriptableRendererFeature
    {
        public override void Create()
        {
        }

        public override void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
        {
        }
    }
}
