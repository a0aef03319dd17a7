/*
 * Drives the MakeupPage scene: stroke tools painting face areas, the sidebar palettes that product
 * buttons open, the DIY eyeshadow popup, Done, and purchases. Stroke is one drag plus 0.4 s, and
 * tests repeat it to build alpha step by step. Swipe drags PageView sideways at y −400, and
 * NextPages chains swipes toward later pages, waiting once at the end. The View and UI properties
 * read through the page manager singleton, so they point at the current scene after each Load.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MakeupTests : GameTest
{
    const string Art = "Assets/Game/Scenes/MakeupPage/Sprites/Image/";

    static MakeupViewManager View
    {
        get { return MakeupPageManager.Instance.gameViewController; }
    }

    static MakeupUIController UI
    {
        get { return MakeupPageManager.Instance.uiController; }
    }

    static float Alpha(string name)
    {
        return Find(name).GetComponent<SpriteRenderer>().color.a;
    }

    static int Played(string clip)
    {
        return AudioSource.played.FindAll(delegate (string s) { return s == clip; }).Count;
    }

    static void Stroke(string tool, string area)
    {
        Drag(tool, area);
        Engine.Step(0.4f);
    }

    /// <summary>Swipes the pages: left of the page view goes to the next page, right to the previous.</summary>
    static void Swipe(float x)
    {
        // Engine.Drag reports whether the drag was taken, and asserting it makes a swipe that was
        // not taken fail at once.
        Assert.True(Engine.Drag(Find("PageView"), new Vector3(x, -400)));
    }

    static void NextPages(int n)
    {
        for (int i = 0; i < n; i++)
            Swipe(-300);
        // A single 1.2 s wait after all the swipes lets the last page settle.
        Engine.Step(1.2f);
    }

    [Fact]
    public void StrokesPaintAnAreaToItsFinishOnceAndErasingTakesOnlyAFinishedArea()
    {
        Load("MakeupPage");
        Image fill = View.m_progressBg.transform.GetChild(0).GetComponent<Image>();
        bool barShown = false;
        // The bar's visibility is sampled during a hover, because after the stroke the bar is
        // hidden again.
        Find("zexiaTool").GetComponent<CollisionTriggerTool>().onHover.AddListener(delegate { barShown = Shown("ProgressBg"); });
        Stroke("zexiaTool", "zexia/1");
        Stroke("zexiaTool", "zexia/2");
        Assert.True(barShown);
        Assert.False(Shown("ProgressBg"));
        // Each stroke adds 3/70 to an area. The bar averages over two areas, so two strokes on
        // different areas give 6/140.
        Assert.Equal(3f / 70, Alpha("zexia/1"), 3);
        Assert.Equal(6f / 140, fill.fillAmount, 3);

        // Erasing an area that is not finished changes nothing.
        Stroke("zexiaEraser", "zexia/1");
        Assert.Equal(3f / 70, Alpha("zexia/1"), 3);
        for (int i = 0; i < 23; i++)
            Stroke("zexiaTool", "zexia/1");
        // Even after 24 strokes the guide still shows and no sparkle has played. Two more strokes
        // finish the area, which hides the guide and plays the sparkle and particle once.
        Assert.Equal(1f, Alpha("zexia/1/tip/guide"));
        Assert.Equal(0, Played("UI/shiny"));
        Stroke("zexiaTool", "zexia/1");
        Stroke("zexiaTool", "zexia/1");
        Assert.Equal(0f, Alpha("zexia/1/tip/guide"));
        Assert.Equal(1, Played("UI/shiny"));
        Assert.Equal(1, MakeupPageManager.Instance.quanpingsmallParticle.playCount);

        Stroke("zexiaEraser", "zexia/1");
        // Erasing a finished area drops its alpha only one step, to 1 − 3/70. The bar falls to
        // 3/140, which is zexia/2's share alone, so the finished area's whole share is taken off.
        Assert.Equal(1f - 3f / 70, Alpha("zexia/1"), 3);
        Assert.Equal(3f / 140, fill.fillAmount, 3);
    }

    [Fact]
    public void ProductButtonsSlideInTheirPalettesAndIconsLoadTheProducts()
    {
        Load("MakeupPage");
        NextPages(3);
        Vector2 home = UI.eyeBrowTool.anchoredPosition;
        Tap("EyebrowBtn");
        // A product button plays the rope swing and its voice, and marks its box as used.
        Assert.Equal(new[] { "UI/RopeSwing", "Makeup/vo/1" }, AudioSource.played);
        Assert.Equal("eyebrow_used", UI.eyebrowBox.sprite.name);
        Engine.Step(0.3f);
        // The product tool rises and is back at its home spot 1.5 s later.
        Assert.True(UI.eyeBrowTool.anchoredPosition.y > home.y);
        Engine.Step(1.5f);
        Assert.Equal(home, UI.eyeBrowTool.anchoredPosition);
        // The open sidebar sits at x −71 and holds the product's icon group.
        Assert.Equal(-71f, UI.sidebar.anchoredPosition.x, 3);
        Assert.Same(UI.m_sidebarContent, Find("eyebrowIcons").transform.parent);
        Tap("Eyebrow_2");
        Engine.Step(0.1f);
        Assert.Equal(Art + "eyebrow/2.png", View.eyebrowTool.sourceTex.name);

        Tap("EyesBtn");
        Engine.Step(1.2f);
        Assert.False(Shown("eyebrowIcons"));
        Tap("Eye_0");
        Engine.Step(0.1f);
        // Eye_0 loads eyes/1, so the icon index is one below the file number.
        Assert.Equal(Art + "eyes/1.png", View.eyes.sprite.name);
        Tap("HideBtn");
        Engine.Step(0.5f);
        Assert.Equal("eyebrow_normal", UI.eyebrowBox.sprite.name);
        // HideBtn resets the box sprite and moves the sidebar back to x 80.
        Assert.Equal(80f, UI.sidebar.anchoredPosition.x, 3);

        Swipe(-300);
        Engine.Step(0.3f);
        Vector3 rest = new Vector3(-50, 0);
        // The next page lifts its toolbox. Swiping back snaps that toolbox to (−50, 0) and lifts
        // the previous page's toolbox.
        Assert.True(View.toolboxs[4].localPosition.y > 0);
        Swipe(300);
        Assert.Equal(rest, View.toolboxs[4].localPosition);
        Engine.Step(0.3f);
        Assert.True(View.toolboxs[3].localPosition.y > 0);

        NextPages(4);
        Tap("LipstickBtn");
        Engine.Step(1.2f);
        Tap("Lipstick1_2");
        Engine.Step(0.1f);
        Assert.Equal(Art + "lipsticks/1/2.png", View.lipstickTool.sourceTex.name);
        // A lipstick pick loads both the paint texture and the matching tool icon.
        Assert.Equal(Art + "lipstick_tool/1/2.png", Find("LipstickTool/icon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void DiyEyeshadowOpensItsPopupAndClosingLeavesThePageAsItWas()
    {
        Load("MakeupPage");
        NextPages(5);
        // The Canvas transform count is taken before the popup opens. An equal count after closing
        // shows the popup left nothing behind.
        int shown = Find("Canvas").GetComponentsInChildren<Transform>().Length;
        Tap("DiyBtn");
        Assert.False(Find("EyeshadowDiyPopup(Clone)").GetComponent<EyeshadowDiyPopup>().isEyeshadowPopup);
        Tap("EyeshadowDiyPopup(Clone)/Close");
        Engine.Step(0.1f);
        Assert.False(Shown("EyeshadowDiyPopup(Clone)"));
        Assert.Equal(shown, Find("Canvas").GetComponentsInChildren<Transform>().Length);
        Assert.Equal(5, Find("PageView").GetComponent<PageView>().currentPage);
    }

    [Fact]
    public void DoneKeepsTheFaceRaisesTheMapLevelToFourAndLoadsTheMap()
    {
        Load("MakeupPage");
        Stroke("zexiaTool", "zexia/1");
        Tap("Done");
        Engine.Step(0.1f);
        Assert.Equal("MapPage", Scene());
        GameObject face = GameDataManager.Instance.Makeup;
        // Done keeps the painted face as an inactive object on GameDataManager. Its zexia area
        // still holds the one stroke's 3/70.
        Assert.True(face != null && !face.activeSelf);
        Assert.Equal(3f / 70, face.transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color.a, 3);
        // The first Done raises the map level to 4 and counts one completion. A later Done at
        // level 5 keeps 5 and counts a second.
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());

        Load("MakeupPage");
        UnlockManager.instance.SetMapLevel(5);
        Tap("Done");
        Engine.Step(0.1f);
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(2, UnlockManager.instance.GetLvCompleteCount());
    }

    [Fact]
    public void PaidPurchaseUnlocksTheEyeshadowOnShowAtOnceAndEveryIconNextVisit()
    {
        Load("MakeupPage");
        NextPages(5);
        Tap("EyeshadowBtn");
        Engine.Step(1.2f);
        Tap("Eyeshadow_4");
        Engine.Step(0.1f);
        // A locked icon loads no texture.
        Assert.Null(View.eyeshadowTool.sourceTex);
        PluginManager.Instance.purchaseAnswer = true;
        Tap("Buy");
        Assert.False(Find("Eyeshadow_4").GetComponent<ToolIconButton>().isLock);

        Load("MakeupPage");
        // The true argument includes inactive icons, so icons of every product are checked.
        foreach (ToolIconButton icon in UI.m_iconsContent.GetComponentsInChildren<ToolIconButton>(true))
            Assert.False(icon.isLock, icon.name);
    }

    [Fact]
    public void ProductToolPaintsThePickedProductOnItsAreaAndALaterPickPaintsOver()
    {
        Load("MakeupPage");
        NextPages(3);
        Tap("EyebrowBtn");
        Engine.Step(1.8f);
        Tap("Eyebrow_2");
        Engine.Step(0.1f);
        SpriteRenderer brow = Find("Makeup/eyebrow").GetComponent<SpriteRenderer>();
        Stroke("EyebrowTool", "Makeup/eyebrow");
        Assert.Equal(Art + "eyebrow/2.png", brow.sprite.texture.name);
        // Each stroke on the area adds 0.1 alpha, and a stroke on the Dock adds none.
        Assert.Equal(0.1f, brow.color.a, 3);
        Stroke("EyebrowTool", "Makeup/eyebrow");
        Assert.Equal(0.2f, brow.color.a, 3);
        Stroke("EyebrowTool", "Dock");
        Assert.Equal(0.2f, brow.color.a, 3);

        Tap("Eyebrow_3");
        Engine.Step(0.1f);
        for (int i = 0; i < 9; i++)
            Stroke("EyebrowTool", "Makeup/eyebrow");
        Assert.Equal(Art + "eyebrow/3.png", brow.sprite.texture.name);
        // A new pick swaps the texture and keeps the 0.2. Nine more strokes would reach 1.1, but
        // alpha stops at 1.
        Assert.Equal(1f, brow.color.a, 3);
    }

    [Fact]
    public void StrokeBeforeAnyProductIsPickedPaintsNothing()
    {
        Load("MakeupPage");
        NextPages(6);
        Stroke("BlusherTool", "Makeup/blusher");
        // Before any pick, a stroke leaves the default sprite and alpha at 0.
        Assert.Equal("blusher", Find("Makeup/blusher").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0f, Alpha("Makeup/blusher"));
    }
}
