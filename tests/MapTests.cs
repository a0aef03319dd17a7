/*
 * Drives the MapPage scene: the tutorial on a fresh level, the rate prompt, stage taps gated by
 * the unlocked level, and unlocks by video or purchase. AtLevel stores the level before Load, so
 * the map is built for that level. Refusals and acceptances come from PluginManager's answer
 * flags, which each test sets before tapping.
 */
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    static void AtLevel(int level)
    {
        UnlockManager.instance.SetMapLevel(level);
        Load("MapPage");
    }

    [Fact]
    public void FreshMapTeachesTheFirstStageAndSlidesTheMenuIn()
    {
        Load("MapPage");
        Transform light = Find("Light1").transform;
        Assert.True(Shown("teachMask"));
        Assert.False(Shown("Light2"));
        Assert.False(Shown("arrow1"));
        // The tutorial light starts larger than 2 and shrinks to 2 within 1.5 s, and then the
        // arrow shows.
        Assert.True(light.localScale.x > 2f);
        Material map = Find("MapPageManager").GetComponent<MapPageManager>().mapMat1;
        Assert.Equal("Assets/Game/Scenes/MapPage/map-DH_tex.png", map.mainTexture.name);
        Assert.Equal(FilterMode.Point, map.mainTexture.filterMode);
        Assert.Contains("libiistyle_map", ModuleManager.Instance.modules);

        Engine.Step(1.5f);
        Assert.Equal(2f, light.localScale.x, 3);
        Assert.True(Shown("arrow1"));
        Assert.Equal(-70f, ((RectTransform)Find("btnHome").transform).anchoredPosition.y, 3);
        Assert.Equal(-70f, ((RectTransform)Find("btnStore").transform).anchoredPosition.y, 3);
        Assert.Contains("Map/vo/0", AudioSource.played);

        Engine.Step(1f);
        Transform hand = Find("handTips").transform;
        // The hand hint stands at one of four x positions, and 3 s later it is hidden.
        Assert.Contains(hand.position.x, new[] { -180f, -60f, 60f, 180f });
        Engine.Step(3f);
        Assert.False(Shown("handTips"));

        // The list is cleared so that the reload check sees only clips from the second load. The
        // intro voice is not played again.
        AudioSource.played.Clear();
        Load("MapPage");
        Engine.Step(1.5f);
        Assert.DoesNotContain("Map/vo/0", AudioSource.played);
    }

    [Fact]
    public void RatePromptComesEveryFourthLevelUntilRated()
    {
        // Four completions make the rate prompt due. After Later it is tapped again on the next
        // load, and after Rate the third load shows none.
        for (int i = 0; i < 4; i++)
            UnlockManager.instance.SaveLvCompleteCount();
        Load("MapPage");
        Tap("Later");
        Load("MapPage");
        Tap("Rate");
        Load("MapPage");
        Assert.False(Shown("RateUsPopUp(Clone)"));
    }

    [Fact]
    public void TeachLightEntersItsStageOnceAndStagesTakeNoTapBelowLevelSix()
    {
        Load("MapPage");
        // At a fresh level, stages 3 and 6 open no shop.
        Tap("3");
        Tap("6");
        Assert.False(Shown("MiniIapPopup(Clone)"));
        Assert.False(Shown("IapPopUp(Clone)"));
        Engine.Step(1f);
        Tap("Light1");
        Tap("Light1");
        // A double tap on the light plays the stage clip once and enters practice mode.
        Assert.Single(AudioSource.played.FindAll(delegate (string c) { return c == "Map/1"; }));
        Engine.Step(1.6f);
        Assert.Equal("PracticePage", Scene());
        Assert.True(GameDataManager.Instance.isPractice);
    }

    [Fact]
    public void TeachLightFourAsksForTheMissingDressPage()
    {
        AtLevel(4);
        Engine.Step(1f);
        Tap("Light4");
        Engine.Step(1.6f);
        Assert.Equal("MapPage", Scene());
        // Light 4 tries to load DressPage. When that fails the map stays loaded and the failure is
        // written to the output.
        Assert.Contains("Scene 'DressPage' couldn't be loaded", output.ToString());
    }

    [Fact]
    public void AtLevelSixUnlockedStagesLoadTheirScene()
    {
        AtLevel(6);
        Assert.False(Shown("teachMask"));
        PluginManager.Instance.videoAnswer = true;
        Tap("5");
        Tap("Video");
        Engine.Step(1f);
        Tap("5");
        Engine.Step(1.6f);
        Assert.Equal("RacePage", Scene());
        Assert.False(GameDataManager.Instance.isPractice);
    }

    [Fact]
    public void WatchedVideoUnlocksAStageForGood()
    {
        AtLevel(6);
        Tap("3");
        // A locked stage opens the mini shop set to Full_Level.
        Assert.Equal(IapPopUp.IapShopType.Full_Level, Find("MiniIapPopup(Clone)").GetComponent<IapPopUp>().shopType);
        Tap("Video");
        Engine.Step(1f);
        Assert.True(Shown("lock3"));
        // A refused video keeps the lock, and the log names stage 3 as MapLevel_2.
        Assert.Contains("[video] MapLevel_2", output.ToString());

        PluginManager.Instance.videoAnswer = true;
        Tap("3");
        Tap("Video");
        Engine.Step(1f);
        Assert.False(Shown("lock3"));
        Assert.Contains("UI/KeyUnlock", AudioSource.played);
        Assert.True(UnlockManager.instance.GetVedioStatueByID("MapLevel_2"));

        Load("MapPage");
        Assert.False(Shown("lock3"));
        // The unlock is saved per stage: after a reload lock3 stays gone while lock2 is still
        // shown.
        Assert.True(Shown("lock2"));
    }

    [Fact]
    public void PaidShopPurchaseHidesEveryLockAndTheStoreForGood()
    {
        AtLevel(6);
        Tap("6");
        Tap("Buy");
        Assert.True(Shown("lock2"));
        // A refused purchase changes nothing and leaves the full version off.
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());

        PluginManager.Instance.purchaseAnswer = true;
        Tap("6");
        Tap("Buy");
        Assert.False(Shown("lock2"));
        Assert.False(Shown("lock5"));
        Assert.False(Shown("Store"));

        Load("MapPage");
        Engine.Step(1.5f);
        // After a reload a paid purchase still hides every lock and the store button.
        Assert.False(Shown("lock4"));
        Assert.False(Shown("btnStore"));
    }
}
