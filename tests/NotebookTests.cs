/*
 * Opens the notebook with Tab and drives its pen, page turns and tearing through simulated mouse
 * and keyboard input on a booted game. Results are read back from the page RawImage's texture
 * pixels, the page number and controls texts, the action maps, and sound lines in the TestGame
 * log. Stroke presses the mouse, moves it in equal steps with one frame each, then releases it, so
 * the step size sets the pen's speed.
 */
using System.IO;
using System.Linq;
using SkiaSharp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NotebookTests
{
    private static string Text(string name) => TestGame.Named(name).GetComponent<TMP_Text>().text;

    private static Texture2D PageTexture() => (Texture2D)TestGame.Named("Notebook Page").GetComponent<RawImage>().texture;

    // Screen (400, 225) is the page's centre, texture pixel (140, 180).
    private static void Stroke(float y, float fromX, float toX, float step)
    {
        Engine.Set("<Mouse>/position", new Vector2(fromX, y));
        Engine.Press("<Mouse>/leftButton");
        Engine.Frame();
        // For Stroke(225, 400, 440, 4) the pen is pressed at x 400, then moved to 404, 408 and on
        // to 440, ten moves; when fromX equals toX the loop never runs and only a dot is drawn.
        for (float x = fromX + step; x <= toX; x += step)
        {
            Engine.Set("<Mouse>/position", new Vector2(x, y));
            Engine.Frame();
        }
        Engine.Release("<Mouse>/leftButton");
        Engine.Frame();
    }

    [Fact]
    public void OpenDrawTurnTearAndClose()
    {
        TestGame.Boot();
        NotebookDraw notebook = TestGame.Find<NotebookDraw>();
        string jpgPath = Path.Combine(Application.persistentDataPath, "NotebookPages", "page.jpg");
        // The old file is deleted, so the jpg checked after tearing is the one this run writes.
        if (File.Exists(jpgPath))
            File.Delete(jpgPath);

        TestGame.Tap("<Keyboard>/tab");
        Assert.True(TestGame.Named("Notebook UI").activeSelf);
        Assert.False(TestGame.Named("Reticle").activeSelf);
        Assert.Equal("1", Text("Page Number"));
        Assert.Equal("[Tab] Close   [<-][->] Navigate   [T] Tear page", Text("Controls Text"));

        string drawing = TestGame.Log(() => Stroke(225, 400, 440, 4));
        // The stroke runs along texture row 180 from x 140, so (160, 180) is inked while (160,
        // 200), 20 px above it, stays clear.
        Assert.True(PageTexture().GetPixel(160, 180).a > 0.5f);
        Assert.Equal(0f, PageTexture().GetPixel(160, 200).a);
        Assert.Contains("play notebook_writing", drawing);

        Assert.Contains("play notebook_pageturn_01", TestGame.Log(() => TestGame.Tap("<Keyboard>/rightArrow")));
        Assert.Equal("2", Text("Page Number"));

        string tearing = TestGame.Log(() => TestGame.Tap("<Keyboard>/t"));
        Transform prop = TestGame.Named("Prop_NotebookPage(Clone)").transform;
        // The safe is hit 0.9 m ahead, so the page is backed off it by 0.1 m.
        Assert.Equal(new Vector3(0f, 1.6f, 0.8f), prop.position);
        // 0.2 × 280 / 360 ≈ 0.1556, checked to four decimal places.
        Assert.Equal(0.2f * 280f / 360f, prop.localScale.x, 4);
        Assert.NotNull(prop.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
        using (SKBitmap jpg = SKBitmap.Decode(jpgPath))
            Assert.Equal((256, 256), (jpg.Width, jpg.Height));
        Assert.Contains("play notebook_tear", tearing);
        Assert.False(notebook.IsOpen);
        Assert.True(Input.ActionMap_Player.enabled);

        // The torn page 2 is skipped.
        TestGame.Tap("<Keyboard>/tab");
        Assert.Equal("1", Text("Page Number"));
        TestGame.Tap("<Keyboard>/rightArrow");
        Assert.Equal("3", Text("Page Number"));
        TestGame.Tap("<Keyboard>/tab");
        Assert.False(notebook.IsOpen);
        Assert.False(Input.ActionMap_Notebook.enabled);
    }

    [Fact]
    public void PageTurnSoundsOnlyWhenThePageChanges()
    {
        TestGame.Boot();
        TestGame.Tap("<Keyboard>/tab");

        Assert.DoesNotContain("pageturn", TestGame.Log(() => TestGame.Tap("<Keyboard>/leftArrow")));
        // Starting on page 1, 63 turns reach page 64; the right arrow there plays no turn sound,
        // just as the left arrow did on page 1.
        TestGame.Log(() => Enumerable.Range(0, 63).ToList().ForEach(_ => TestGame.Tap("<Keyboard>/rightArrow")));
        Assert.Equal("64", Text("Page Number"));
        Assert.DoesNotContain("pageturn", TestGame.Log(() => TestGame.Tap("<Keyboard>/rightArrow")));
    }

    [Fact]
    public void PenIsThickerWhenMovingSlowly()
    {
        TestGame.Boot();
        TestGame.Tap("<Keyboard>/tab");

        // The slow stroke moves 1 px per frame along texture row 100, from x 120 to 160; the fast
        // one moves 40 px per frame along row 260. Thickness counts inked pixels of column 150 in
        // rows 80 to 119 and 240 to 279, one window around each line.
        Stroke(145, 380, 420, 1);
        Stroke(305, 200, 600, 40);

        Texture2D page = PageTexture();
        int Thickness(int x, int fromY) => Enumerable.Range(fromY, 40).Count(y => page.GetPixel(x, y).a > 0f);
        Assert.True(Thickness(150, 80) > Thickness(150, 240));
    }

    [Fact]
    public void HoldingThePenStillLeavesOtherPixelsAlone()
    {
        TestGame.Boot();
        TestGame.Tap("<Keyboard>/tab");

        // A dot on the page's corner pixel, then the pen held still in the middle.
        Stroke(46, 261, 261, 1);
        float corner = PageTexture().GetPixel(0, 0).a;
        Stroke(225, 400, 400, 1);
        Engine.Press("<Mouse>/leftButton");
        Engine.Run(0.1f);

        Assert.True(PageTexture().GetPixel(140, 180).a > 0.5f);
        Assert.True(corner > 0f);
        Assert.Equal(corner, PageTexture().GetPixel(0, 0).a);
    }

    [Fact]
    public void NoPagesOnceAllAreTorn()
    {
        TestGame.Boot();

        TestGame.Log(() =>
        {
            for (int i = 0; i < 64; i++)
            {
                // Each tear closes the notebook, so Tab reopens it before every one of the 64
                // tears.
                TestGame.Tap("<Keyboard>/tab");
                TestGame.Tap("<Keyboard>/t");
            }
        });
        TestGame.Tap("<Keyboard>/tab");

        Assert.Equal("NO PAGES", Text("Page Number"));
        Assert.Equal("[Tab] Close", Text("Controls Text"));
        Assert.False(TestGame.Named("Notebook Page").GetComponent<RawImage>().enabled);
    }
}
