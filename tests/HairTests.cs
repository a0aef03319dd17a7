/*
 * Drives the HairPage scene through the GameTest harness by loading it, tapping, dragging and
 * stepping engine time, then checks what the salon shows, plays, saves and unlocks. Each test
 * starts from a fresh Load and walks the pages in their order: wash and conditioner first, then
 * dryer and comb, style, colour, and headwear on the last page. Alpha checks are not fixed
 * numbers. They come from the count of tool contacts that Strokes measures, so they hold however
 * many hovers one drag happens to produce.
 */
using UnityEngine;
using Xunit;

public class HairTests : GameTest
{
    const string Art = "Assets/Game/Scenes/HairPage/Sprites/";

    static HairGameViewManager View()
    {
        return HairPageManager.Instance.gameViewController;
    }

    static SpriteRenderer Sprite(string name)
    {
        return Find(name).GetComponent<SpriteRenderer>();
    }

    static string Saved(GameDataManager.SaveKey key)
    {
        return GameDataManager.Instance.getDatasByKey(key).path;
    }

    static int Played(string clip)
    {
        // Counts exact matches in the recorded clip list, so a clip that was never played gives 0.
        return AudioSource.played.FindAll(delegate (string s) { return s == clip; }).Count;
    }

    static void Swipe(int pages)
    {
        // The sign of pages picks the drag target: "icons" moves forward and "UI" moves back. Abs
        // sets how many drags are made, so 0 makes none. Each drag gets half a second to settle.
        for (int i = 0; i < System.Math.Abs(pages); i++)
        {
            Drag("Pages", pages > 0 ? "icons" : "UI");
            Engine.Step(0.5f);
        }
    }

    static void Open(string button)
    {
        Tap(button);
        // The 2.5 s wait lets the tap's timed effects finish before the caller's next step.
        Engine.Step(2.5f);
    }

    static int Strokes(string tool, string target)
    {
        int n = 0;
        // The listener is attached before the drag, so every hover of this drag is counted.
        // Listeners from earlier calls stay attached, but each one raises its own local counter,
        // so each call returns only its own drag's hovers.
        Find(tool).GetComponent<CollisionTriggerTool>().onHover.AddListener(delegate { n++; });
        Drag(tool, target);
        Engine.Step(0.5f);
        return n;
    }

    [Fact]
    public void WashWetsTheHairAndConditionerFadesTheBottleWithTheTotal()
    {
        Load("HairPage");
        Tap("wash");
        // Index 0 holds the entry voice "Hair/vo/0" (see the entry test), so the wash voice is
        // second.
        Assert.Equal("Hair/vo/1", AudioSource.played[1]);
        Assert.True(Shown("xifasu"));
        Engine.Step(0.5f);
        int strokes = Strokes("hand_xifasu", "dirty");
        Assert.Equal(Vector3.one, View().hand_xifasu.transform.localScale);
        // The dirt fades by 1/70 per hover. For example, 35 hovers leave alpha 1 − 35/70 = 0.5.
        Assert.Equal(1f - strokes / 70f, View().dirty.color.a, 4);
        Assert.False(Shown("xifasu"));
        Engine.Step(0.5f);
        // Washed hair first shows dirty/2 with water, and a second later dirty/3 replaces it.
        Assert.True(Sprite("dirty/2").enabled && !Sprite("dirty/3").enabled);
        Assert.True(Sprite("water").enabled);
        Engine.Step(1f);
        Assert.True(Sprite("dirty/3").enabled && !Sprite("dirty/2").enabled);

        Tap("cap");
        Assert.Equal("Hair/vo/3", AudioSource.played[2]);
        Assert.False(Shown("cap"));
        SpriteRenderer bottle = Sprite("hufasu");
        int onThree = Strokes("hand_hufasu", "patches/3");
        // Each conditioner hover raises the patch by 1/70. The range allows the count to run one
        // hover ahead of the alpha.
        Assert.InRange(Sprite("patches/3").color.a, (onThree - 1) / 70f, onThree / 70f);
        Assert.Equal(0f, Sprite("patches/1").color.a);
        Assert.False(bottle.gameObject.activeSelf);
        int onOne = Strokes("hand_hufasu", "patches/1");
        // The bottle fades by the total across both patches over 350. For example, 70 + 70 hovers
        // give 1 − 140/350 = 0.6.
        Assert.Equal(1f - (onThree + onOne) / 350f, bottle.color.a, 4);
        Engine.Step(4f);
        // Four seconds later the conditioner patch has cleared back to 0.
        Assert.Equal(0f, Sprite("patches/3").color.a);

        Tap("shower");
        Engine.Step(0.5f);
        // The shower shrinks both wash hands to zero scale.
        Assert.Equal(Vector3.zero, View().hand_hufasu.transform.localScale);
        Assert.Equal(Vector3.zero, View().hand_xifasu.transform.localScale);
    }

    [Fact]
    public void DryerDriesOnlyWetHairThenTheCombClearsTuftsAgainst210()
    {
        Load("HairPage");
        Tap("wash");
        Strokes("hand_xifasu", "dirty");
        Engine.Step(2f);
        Swipe(1);
        // The dryer only acts on wet hair. The first drag turns dirty/2 into dirty/1 and hides the
        // water. The second drag, on hair that is already dry, brings no dirty/2 back.
        Drag("dryer", "dirty");
        Engine.Step(1.2f);
        Assert.True(Sprite("dirty/2").enabled);
        Engine.Step(1.5f);
        Assert.True(Sprite("dirty/1").enabled && !Sprite("dirty/2").enabled);
        Assert.False(View().water.activeSelf);
        Assert.Equal(1f, Sprite("messy_hair/3").color.a);
        Assert.True(View().messyHairComb.transform.parent.GetComponent<UGUIDrag>().enabled);
        Drag("dryer", "dirty");
        Engine.Step(1.2f);
        Assert.False(Sprite("dirty/2").enabled);

        Swipe(1);
        // 35 comb drags clear tuft 3 but fill the bar only to 35/210 ≈ 0.167, so the bar counts
        // comb strokes against a total of 210.
        for (int i = 0; i < 35; i++)
        {
            Drag("messyComb", "messy_hair/3");
            Engine.Step(0.4f);
        }
        Assert.Equal(0f, Sprite("messy_hair/3").color.a);
        Assert.Equal(35f / 210f, View().progress.fillAmount, 4);
        // Once the tuft is at alpha 0, one more drag hides it.
        Drag("messyComb", "messy_hair/3");
        Assert.False(Shown("messy_hair/3"));

        Swipe(1);
        Assert.Equal(0f, View().dirty.color.a);
        Assert.Equal(0f, Sprite("messy_hair/1").color.a);
        // The last page drops the dirt layer and shows the styled front and back hair layers.
        Swipe(1);
        Assert.False(Shown("dirty/1"));
        Assert.True(Shown("hair_hou") && Shown("hair_qian"));
    }

    [Fact]
    public void StyleLoadsAndSavesItsLayersOnceThenDisablesTheTools()
    {
        Load("HairPage");
        Swipe(3);
        Open("styleBtn");
        Tap("HairStyle_2");
        Engine.Step(0.1f);
        // The style index sets the sprite: HairStyle_n loads 6(n−1)+1. Style 2 gives 7, style 3
        // gives 13 and style 5 gives 25, and both layers' paths are saved.
        Assert.Equal(Art + "hair_hou/7.png", View().hair_hou.sprite.name);
        Assert.Equal(Art + "hair_qian/7.png", View().hair_qian.sprite.name);
        Assert.Equal(Art + "hair_hou/7.png", Saved(GameDataManager.SaveKey.hair));
        Assert.Equal(Art + "hair_qian/7.png", Saved(GameDataManager.SaveKey.hair_f));
        Assert.True(Shown("Next"));
        Tap("HairStyle_3");
        Engine.Step(0.1f);
        Assert.Equal(Art + "hair_hou/13.png", View().hair_hou.sprite.name);
        // The style voice plays once across two picks.
        Assert.Equal(1, Played("Hair/vo/7"));
        // A tool is checked through its ToolIconButton when it has one, and through its UGUIDrag
        // otherwise. Every listed tool must be off once a style is applied.
        foreach (GameObject tool in View().unableTools)
        {
            ToolIconButton button = tool.GetComponent<ToolIconButton>();
            Assert.False(button != null ? button.enabled : tool.GetComponent<UGUIDrag>().enabled, tool.name);
        }

        Swipe(-3);
        // Going back three pages puts the sidebar at x 80, the same x that HideBtn gives it on the
        // makeup page.
        Assert.Equal(80f, HairPageManager.Instance.uiController.sidebar.anchoredPosition.x);
        Tap("wash");
        Drag("hand_xifasu", "dirty");
        Engine.Step(0.5f);
        // With the style applied, washing plays no voice and the dirt stays transparent.
        Assert.Equal(0, Played("Hair/vo/1"));
        Assert.Equal(0f, View().dirty.color.a);
    }

    [Fact]
    public void ColourCombWalksThePathThenDyesTheStyledHair()
    {
        Load("HairPage");
        Swipe(3);
        Open("styleBtn");
        Tap("HairStyle_2");
        Engine.Step(0.5f);
        Tap("Next");
        Assert.False(Shown("Next"));
        Engine.Step(0.5f);
        Open("colorBtn");
        Tap("HairColor_3");
        // Picking a colour plays one of the random praise clips.
        Assert.StartsWith("Hair/random/", Last());
        Engine.Step(0.5f);
        Assert.Equal(Art + "comb_color/3.png", View()._colorCombColor.sprite.name);
        Assert.True(View()._colorComb.anchoredPosition.y > 0f);
        Engine.Step(2f);

        Drag("colorComb", "hair_hou");
        Engine.Step(0.5f);
        // The dropped comb snaps to the path marker on the back hair and then runs along it.
        Assert.Equal(Find("hair_hou/path").transform.position, View()._colorComb.position);
        Engine.Step(2.5f);
        // The colour adds to the style's base. Style 2 gives 7, and colour 3 adds 2, so both
        // layers become 9 and are saved.
        Assert.Equal(Art + "hair_hou/9.png", View().hair_hou.sprite.name);
        Assert.Equal(Art + "hair_qian/9.png", Saved(GameDataManager.SaveKey.hair_f));
        Assert.Equal(Art + "hair_hou/9.png", Saved(GameDataManager.SaveKey.hair));
        Assert.True(Shown("Next"));
        Engine.Step(0.5f);
        // After dyeing, the comb returns to its anchor and can be dragged again.
        Assert.Equal(Vector2.zero, View()._colorComb.anchoredPosition);
        Assert.True(Find("colorComb").GetComponent<UGUIDrag>().enabled);
    }

    [Fact]
    public void HeadwearAndPerfumeDressTheLastPage()
    {
        Load("HairPage");
        Swipe(5);
        Assert.True(Shown("handTips"));
        Open("headwearBtn");
        Tap("Headwear_2");
        Engine.Step(0.1f);
        Assert.Equal(Art + "headwear/3.png", Sprite("headWear").sprite.name);
        // The random clip is second to last, so one more clip follows it.
        Assert.StartsWith("Hair/random/", AudioSource.played[AudioSource.played.Count - 2]);
        Assert.Equal(1, HairPageManager.Instance.quanpingsmallParticle.playCount);
        Drag("Perfume_1", "dirty");
        Assert.False(Shown("handTips"));
        Assert.Equal(1, View().perfumeParticles[1].playCount);
        // By now UI/shiny has played twice: once with the headwear and once with the perfume.
        Assert.Equal(2, Played("UI/shiny"));
    }

    [Fact]
    public void EntryStartsTheSalonAndDoneRaisesTheMapLevelToThreeOnly()
    {
        Load("HairPage");
        // On entry the salon module is registered, and the entry voice is the only clip played.
        Assert.Equal(new[] { "libiistyle_core_hairsalon" }, ModuleManager.Instance.modules);
        Assert.Equal(new[] { "Hair/vo/0" }, AudioSource.played);
        Swipe(5);
        Tap("Done");
        Engine.Step(0.1f);
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal("MapPage", Scene());

        // With the level already at 5, Done leaves it at 5, so Done only raises the level. The
        // complete count reaches 2, counting both Done taps.
        UnlockManager.instance.SetMapLevel(5);
        Load("HairPage");
        Swipe(5);
        Tap("Done");
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(2, UnlockManager.instance.GetLvCompleteCount());
    }

    [Fact]
    public void LockedIconsOpenTheShopAndAPaidPurchaseUnlocksThem()
    {
        Load("HairPage");
        Swipe(3);
        Open("styleBtn");
        Tap("HairStyle_1");
        Tap("HairStyle_5");
        // A locked icon opens the shop and leaves the current style 1 in place.
        Assert.True(Shown("IapPopUp(Clone)"));
        Engine.Step(0.1f);
        Assert.Equal(Art + "hair_hou/1.png", View().hair_hou.sprite.name);
        PluginManager.Instance.purchaseAnswer = true;
        Tap("Buy");
        Tap("HairStyle_5");
        Engine.Step(0.1f);
        Assert.Equal(Art + "hair_hou/25.png", View().hair_hou.sprite.name);
        // Style 25 has no front layer, so that layer is hidden and nothing is saved under hair_f.
        Assert.False(View().hair_qian.gameObject.activeSelf);
        Assert.Null(Saved(GameDataManager.SaveKey.hair_f));

        Load("HairPage");
        Swipe(4);
        Open("colorBtn");
        // After a reload, a colour icon on another tool is unlocked too, so the purchase lasts
        // across tools and visits.
        Assert.False(Find("HairColor_6").GetComponent<ToolIconButton>().isLock);
    }
}
