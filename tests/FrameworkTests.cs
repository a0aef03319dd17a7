/*
 * Checks the game's icon lists, shop pop-up and saved data on top of the stubbed engine. Each test
 * loads StoryPage, acts by tapping objects found by name, and asserts on the objects shown, the
 * state of their components and the console output.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the game's own framework classes that every page rests on.
/// </summary>
public class FrameworkTests : GameTest
{
    /// <summary>
    /// Counts calls of the callback handed to Icons; xUnit makes a new instance for each test, so
    /// it starts at zero every time.
    /// </summary>
    int clicks;

    /// <summary>
    /// Builds a fresh icon list under Canvas with 1 and 5 as arguments; with hasZero the tests
    /// expect names Test_0 to Test_5, without it the list begins at Test_1.
    /// </summary>
    RectTransform Icons(bool isLock, bool hasZero)
    {
        RectTransform parent = (RectTransform)Find("Canvas").transform;
        return GamePageManager.gamePageInstance.CreateIcons(parent, "icons", isLock, 1, 5, "Icons/test/", "Test_", delegate { clicks++; }, hasZero);
    }

    static bool Locked(RectTransform list, int child)
    {
        return list.GetChild(child).GetComponent<ToolIconButton>().isLock;
    }

    [Fact]
    public void CreateIconsNumbersFromZeroOrStartAndLocksAboveThreeUntilBought()
    {
        Load("StoryPage");
        RectTransform list = Icons(true, true);
        Assert.Equal(6, list.childCount);
        Assert.Equal("Test_0", list.GetChild(0).name);
        Assert.Equal("Test_5", list.GetChild(5).name);
        Assert.Equal(new Vector2(100, 600), list.sizeDelta);
        // Test_3 stays free while Test_4, the first index above three, is locked as long as the
        // lock flag is set.
        Assert.False(Locked(list, 3));
        Assert.True(Locked(list, 4));
        Assert.Equal("Test_1", Icons(true, false).GetChild(0).name);
        Assert.False(Locked(Icons(false, false), 4));

        // With purchases answered yes, tapping the locked Test_4 and then Buy unlocks it for lists
        // built afterwards.
        PluginManager.Instance.purchaseAnswer = true;
        Tap("Test_4");
        Tap("Buy");
        Assert.False(Locked(Icons(true, false), 4));
    }

    [Fact]
    public void LockedIconOpensTheShopInsteadOfItsCallback()
    {
        Load("StoryPage");
        Icons(true, false);
        Tap("Test_5");
        Assert.Equal(0, clicks);
        Assert.True(Shown("IapPopUp(Clone)"));
        Tap("Close");
        Tap("Test_2");
        Assert.Equal(1, clicks);
        Assert.False(Shown("IapPopUp(Clone)"));
    }

    [Fact]
    public void ShopChangesNothingWhenThePurchaseOrTheVideoIsAnsweredNo()
    {
        Load("StoryPage");
        bool unlocked = false;
        // Neither answer is set to yes here, so the unlock callback must not run, the full version
        // stays locked and the pop-up closes, yet the purchase request still reaches the console.
        BasePopUp.Show<IapPopUp>("IapPopUp").SetVideoUnlockCallback("key", delegate { unlocked = true; });
        Tap("Video");
        BasePopUp.Show<IapPopUp>("IapPopUp");
        Tap("Buy");
        Assert.False(unlocked);
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());
        Assert.False(Shown("IapPopUp(Clone)"));
        Assert.Contains("[purchase] Full_Level", output.ToString());
    }

    [Fact]
    public void SavedPathsSurviveASceneChange()
    {
        Load("StoryPage");
        GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair, "hair_hou/7.png", true);
        GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair_f, "hair_qian/7.png", true);
        // Null with false clears hair_f; the second load checks that the kept and the cleared
        // value both outlast the scene change.
        GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair_f, null, false);
        Load("StoryPage");
        Assert.Equal("hair_hou/7.png", GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.hair).path);
        Assert.Null(GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.hair_f).path);
    }
}
