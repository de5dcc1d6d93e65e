// Stand-in of Unity's Graphics (UnityEngine), written for this project's scripts; not Unity's code.
namespace UnityEngine
{
    public static class Graphics
    {
        // No shader runs here, so the material is not applied: the source's pixels are copied as they are.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (source == null || dest == null)
                return;

            Color[] copy = (Color[])source.pixels.Clone();
            for (int y = 0; y < dest.height; y++)
            {
                int sy = y * source.height / dest.height;
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = copy[sy * source.width + x * source.width / dest.width];
            }
        }
    }
}
