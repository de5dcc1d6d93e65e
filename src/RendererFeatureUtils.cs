/*
 * Reads the renderer feature list of renderer 0 on the current URP asset through the non-public
 * rendererFeatures property, using reflection. It returns the first feature of a requested type,
 * or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Rendering.Universal;
using UnityEngine;

public static class RendererFeatureUtils
{
    public static IEnumerable<ScriptableRendererFeature> ListRendererFeatures()
    {
        ScriptableRenderer renderer = (UnityEngine.Rendering.GraphicsSettings.currentRenderPipeline as UniversalRenderPipelineAsset).GetRenderer(0);

        return typeof(ScriptableRenderer).GetProperty("rendererFeatures", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(renderer) as List<ScriptableRendererFeature>;
    }

    public static T FindFirstRendererFeatureOfType<T>() where T : ScriptableRendererFeature
    {
        return ListRendererFeatures().OfType<T>().FirstOrDefault();
    }
}
