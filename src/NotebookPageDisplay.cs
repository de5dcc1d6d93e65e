/*
 * Turns a torn-out drawing into the look of a 3D prop. SetTexture clones the renderer's shared
 * material so other props keep theirs, then BlendTexturesGPU renders the material's main texture
 * and the drawing through blendShader into a temporary render texture and reads it back into a
 * compressed RGB texture. Each blend is also saved as a JPG under persistentDataPath, replacing
 * the previous file.
 */
using System.IO;
using UnityEngine;

public class NotebookPageDisplay : MonoBehaviour
{
    [SerializeField]
    private Renderer targetRenderer;

    [SerializeField]
    private Shader blendShader;

    public void SetTexture(Texture2D drawing)
    {
        Material newMaterial = new(targetRenderer.sharedMaterial);
        targetRenderer.material = newMaterial;

        Texture2D albedo = newMaterial.mainTexture as Texture2D;

        // With no Texture2D main texture, the cloned material stays assigned but unblended.
        if (albedo == null)
        {
            Debug.LogError("Base albedo not found on material!");
            return;
        }

        Texture2D blendedTexture = BlendTexturesGPU(albedo, drawing);

        blendedTexture.filterMode = FilterMode.Point; // Prevents a bit of sub-pixel smearing.
        newMaterial.mainTexture = blendedTexture;
    }

    private Texture2D BlendTexturesGPU(Texture2D baseAlbedo, Texture2D drawing)
    {
        int width = baseAlbedo.width;
        int height = baseAlbedo.height;

        // Output takes the base albedo's size.
        RenderTexture finalRenderTexture = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32);
        finalRenderTexture.filterMode = FilterMode.Bilinear;

        Material blendMaterial = new Material(blendShader);

        blendMaterial.SetTexture("_BaseTex", baseAlbedo);
        blendMaterial.SetTexture("_DrawingTex", drawing);
        // A null source, so the shader reads both inputs from _BaseTex and _DrawingTex.
        Graphics.Blit(null, finalRenderTexture, blendMaterial);
        Destroy(blendMaterial);

        Texture2D finalTexture = new Texture2D(width, height, TextureFormat.RGB24, mipChain: true);

        // ReadPixels copies from the active render texture, so it is set first and cleared before
        // release.
        RenderTexture.active = finalRenderTexture;
        finalTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        finalTexture.Apply();

        WriteFileToDisk(finalTexture.EncodeToJPG(100), "/NotebookPages", "page.jpg");
        finalTexture.Compress(highQuality: false); // Compresses the texture.

        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(finalRenderTexture);

        return finalTexture;
    }

    /// <summary>
    /// Writes a file to disk in persistentDataPath.
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="dir">Where we're saving the file. Begins with /, ends without /.</param>
    /// <param name="filename"></param>
    private static void WriteFileToDisk(byte[] bytes, string dir, string filename)
    {
        // dir begins with a slash, so plain concatenation forms the path.
        string fullDir = Application.persistentDataPath + dir;

        if (!Directory.Exists(fullDir))
            Directory.CreateDirectory(fullDir);

        File.WriteAllBytes(Path.Combine(fullDir, filename), bytes);
    }
}
