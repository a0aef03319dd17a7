/*
 * Tests the race page in practice mode by loading it with the practice flag set, then advancing
 * simulated time with Engine.Step and tapping objects by name. Three private readers return the
 * progress text, the player animator state and the background speed, and Hit chains tap-and-wait
 * cycles so a test can reach a given count quickly. The tests check the opening outfit and music,
 * when a move counts, misses, the timeout outcome and the map unlock afterwards.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The practice round, entered with isPractice set as the practice page leaves it.
/// </summary>
public class RaceTests : GameTest
{
    public RaceTests()
    {
        // Set before Load so the page is entered with the flag already in place.
        GameDataManager.Instance.isPractice = true;
        Load("RacePage");
    }

    static string Count()
    {
        return Find("progressTxt").GetComponent<Text>().text;
    }

    internal static string State()
    {
        return Find("player").GetComponent<Animator>().currentState;
    }

    static float Speed()
    {
        return Find("bg").GetComponent<BackgroundController>().speed;
    }

    /// <summary>Taps n practice buttons as they drop and lets each move end.</summary>
    static void Hit(int n)
    {
        for (int i = 0; i < n; i++)
        {
            // Half a second lets the next button drop in; the following 3 seconds cover a whole
            // move, which in the first test counts between 2 and 3 seconds after the tap.
            Engine.Step(0.5f);
            Tap("PracticeButton(Clone)");
            Engine.Step(3f);
        }
    }

    [Fact]
    public void PracticeCountsEachMoveAtItsEndAndFifteenEndsWithSuccess()
    {
        Armature skater = Find("player").GetComponent<Armature>();
        Assert.Equal("Assets/Game/Scenes/Dressup/Sprites/top/3.png", skater.slots["top"].name);
        Assert.Equal("Assets/Game/Scenes/Dressup/Sprites/skirt/3.png", skater.slots["skirt"].name);
        Assert.Equal("Assets/Game/Scenes/Dressup/Sprites/shoe/3.png", skater.slots["shoe"].name);
        Assert.True(Shown("bg"));
        Assert.False(Shown("rbg"));
        // After one second the practice music and the Practice/5 clip have both played, in that
        // order.
        Engine.Step(1f);
        Assert.Equal(new[] { "Race/bg_practice", "Practice/5" }, AudioSource.played);

        Tap("Start");
        Engine.Step(0.1f);
        Assert.False(Shown("tips"));
        Next("PracticeButton(Clone)");
        Vector3 start = Find("PracticeButton(Clone)").transform.position;
        // Each button spawns at y 100, with x between -284 and 283.
        Assert.Equal(100f, start.y);
        Assert.InRange(start.x, -284f, 283f);
        Engine.Step(0.2f);
        string sprite = Find("PracticeButton(Clone)").GetComponent<Image>().sprite.name;
        // Takes the first character after the last slash of the sprite name as the move.
        string move = sprite.Substring(sprite.LastIndexOf('/') + 1, 1);

        Tap("PracticeButton(Clone)");
        Assert.False(Shown("PracticeButton(Clone)"));
        Assert.Equal("zhan-dakabu", State());
        Assert.True(Speed() > 0.1f);
        Engine.Step(1f);
        Assert.Equal("dakuabu", State());
        Engine.Step(1f);
        // A move of "5" leaves the player in "dakuabu"; any other move shows the state named by
        // that character.
        Assert.Equal(move == "5" ? "dakuabu" : move, State());
        // Still 0 two seconds after the tap and 1 a second later, so a move counts only when it
        // ends.
        Assert.Equal("0 / 15", Count());
        Engine.Step(1f);
        Assert.Equal("1 / 15", Count());
        Engine.Step(1f);
        // Speed rose above 0.1 on the tap and is back to exactly 0.1 once the move is over.
        Assert.Equal(0.1f, Speed());

        Hit(14);
        Assert.Equal("15 / 15", Count());
        Assert.True(Shown("success"));
        Engine.Step(1f);
        Assert.Equal("Practice/6", Last());
        Assert.Equal(1, Find("popupParticle").GetComponent<Particle2DSystem>().playCount);
        Tap("Thanks");
        Engine.Step(0.1f);
        Assert.Equal("MapPage", Scene());
        // Finishing practice unlocks map level 2 and records one completed level.
        Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
    }

    [Fact]
    public void UntappedButtonFallsOutAsAMissAndDoesNotCount()
    {
        Tap("Start");
        Engine.Step(0.5f);
        GameObject button = Find("PracticeButton(Clone)");
        Engine.Step(3.5f);
        Assert.True(button != null);
        Engine.Step(0.5f);
        // Unity's equality reports the destroyed button as null, so it is gone between 4 and 4.5
        // seconds after Start.
        Assert.True(button == null);
        Assert.Equal("ingame/miss", Last());
        Assert.Equal("0 / 15", Count());
        Engine.Step(0.5f);
        // A new button drops within half a second of the miss.
        Assert.True(Shown("PracticeButton(Clone)"));
    }

    [Fact]
    public void TimeOutFailsBelowNineRetryRestartsAndNineSucceedsWithoutLoweringTheMap()
    {
        UnlockManager.instance.SetMapLevel(3);
        Tap("Start");
        Hit(8);
        // The 93 extra seconds run the round out with only 8 moves counted, which shows the
        // failure panel.
        Engine.Step(93f);
        Assert.True(Shown("faild"));
        Assert.Equal("Practice/7", Last());
        Engine.Step(4f);
        Tap("Retry");
        Assert.Equal("0 / 15", Count());

        Hit(9);
        // With 9 counted, the same timeout ends in success instead.
        Engine.Step(93f);
        Assert.Equal("9 / 15", Count());
        Assert.True(Shown("success"));
        Tap("Thanks");
        Engine.Step(0.1f);
        Assert.Equal("MapPage", Scene());
        // The map stays at level 3 rather than dropping to 2.
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
    }
}
