using UnityEngine;

public class GameInitializer : MonoBehaviour
{
    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Static so it can also be called without the component; sets globals read by shaders.
    /// </summary>
    public static void Initialize()
    {
        // Hardcoding Game-view render texture size at the start of the game.
        // Resolution is currently fixed to 800 x 450. We are prepared for higher resolution,
        //   but just not using it currently.
        Vector2Int gameViewRenderTextureSize = new(800, 450);
        // z and w are unused and left at zero.
        Shader.SetGlobalVector("_GameViewRenderTextureSize",
            new(gameViewRenderTextureSize.x, gameViewRenderTextureSize.y, 0, 0));

        // Setting/lowering the blur quality setting globally for all game-objects.
        Shader.SetGlobalInt("_RefractionBlurQuality", 1);
    }
}
