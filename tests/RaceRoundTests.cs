/*
 * Drives RacePage rounds with practice mode off: dressing the skater from saved keys, timed play
 * and press buttons with their scores, the rank popup, and the podium medals. Race taps Go and
 * runs frame by frame until the race ends, so the later tests depend on the race's own timing.
 * State reads the skater's current move through RaceTests. Next is used to wait for a named
 * object, and its result is checked as a time where that matters.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The race round, entered with isPractice false as map stage 5 leaves it: buttons, rank, podium.
/// </summary>
public class RaceRoundTests : GameTest
{
    const string Dressup = "Assets/Game/Scenes/Dressup/Sprites/";

    public RaceRoundTests()
    {
        // xUnit makes a new instance for each test, so each test starts with practice mode off.
        GameDataManager.Instance.isPractice = false;
    }

    static int Score()
    {
        return RacePageManager.Instance.m_score;
    }

    /// <summary>Starts the race and runs it to its end, tapping play buttons late and press buttons as asked.</summary>
    static void Race(bool play, bool press)
    {
        Tap("Go");
        while (!RacePageManager.Instance.isRaceFinish)
        {
            // Stepping one frame at a time lets the loop see each button as soon as it appears.
            Engine.Step(Engine.FrameTime);
            if (play && Shown("PlayButton(Clone)"))
            {
                Engine.Step(0.85f);
                // The button is checked again after the wait, since it may have gone by then.
                if (Shown("PlayButton(Clone)"))
                    Tap("PlayButton(Clone)");
            }
            if (press && Shown("PressButton(Clone)"))
                Tap("PressButton(Clone)");
        }
    }

    [Fact]
    public void RaceDressesTheSavedLookAndScoresEachButtonOnceByItsTiming()
    {
        GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.top, "4", true);
        GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair, "Assets/Game/Scenes/HairPage/Sprites/hair_hou/13.png", true);
        GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair_f, "Assets/Game/Scenes/HairPage/Sprites/hair_qian/13.png", true);
        Load("RacePage");
        Engine.Step(1f);
        Assert.Contains("libiistyle_minigame_figureskating", ModuleManager.Instance.modules);
        Assert.Equal(new[] { "Race/bg_race", "Race/0" }, AudioSource.played);
        Assert.True(Shown("rbg"));
        Assert.False(Shown("bg"));
        Armature skater = Find("player").GetComponent<Armature>();
        // Unset keys fall back to item 1, and headwear stays empty. The HairPage paths for style
        // 13 are mapped to the dressup hair and hair_f sprites.
        Assert.Equal(Dressup + "top/4.png", skater.slots["top"].name);
        Assert.Equal(Dressup + "skirt/1.png", skater.slots["skirt"].name);
        Assert.Equal(Dressup + "shoe/1.png", skater.slots["shoe"].name);
        Assert.Equal(Dressup + "sock/1.png", skater.slots["sock"].name);
        Assert.Null(skater.slots["headwear"]);
        Assert.Equal(Dressup + "hair/hair/13.png", skater.slots["hair-1"].name);
        Assert.Equal(Dressup + "hair/hair_f/13.png", skater.slots["hair-0"].name);

        Tap("Go");
        // The first play button's wait must lie between 1.9 and 2.2.
        Assert.InRange(Next("PlayButton(Clone)"), 1.9f, 2.2f);
        Vector2 cell = ((RectTransform)Find("PlayButton(Clone)").transform).anchoredPosition;
        // Buttons are placed on a 3 × 3 grid: x is one of −189, 0, 189 and y one of −275, 0, 275.
        Assert.Contains(Mathf.RoundToInt(cell.x), new[] { -189, 0, 189 });
        Assert.Contains(Mathf.RoundToInt(cell.y), new[] { -275, 0, 275 });
        Engine.Step(0.1f);
        Tap("PlayButton(Clone)");
        Tap("PlayButton(Clone)");
        // An early tap scores "good" for 1, and the second tap adds nothing.
        Assert.Equal("ingame/good", Last());
        Assert.Equal(1, Score());
        Assert.Equal("zhan-dakabu", RaceTests.State());
        Engine.Step(1f);
        Assert.False(Shown("PlayButton(Clone)"));
        Assert.InRange(Next("PlayButton(Clone)"), 3.9f, 4.2f);
        Engine.Step(0.5f);
        Tap("PlayButton(Clone)");
        Assert.Equal("ingame/cool", Last());
        // A tap after 0.5 s scores "cool": 1 + 3 = 4.
        Assert.Equal(4, Score());

        Next("PressButton(Clone)");
        GameObject press = Find("PressButton(Clone)");
        Assert.Equal(0f, ((RectTransform)press.transform).anchoredPosition.x);
        Tap("PressButton(Clone)");
        Tap("PressButton(Clone)");
        // Two taps on the press button raise the score from 4 to 29.
        Assert.Equal(29, Score());
        Engine.Step(2f);
        Assert.Equal(press.GetComponent<PressButtonController>().currentType.ToString(), RaceTests.State());
        Engine.Step(1.1f);
        // Three seconds after the taps the press button is destroyed, so the Unity null check
        // returns true.
        Assert.True(press == null);

        Next("PlayButton(Clone)");
        GameObject play = Find("PlayButton(Clone)");
        Engine.Step(2.3f);
        // An untapped play button counts as a miss after 2.3 s and shows the miss mark at full
        // scale.
        Assert.Equal("ingame/miss", Last());
        Assert.Equal(1f, Find("miss").transform.localScale.x, 3);
        Engine.Step(2f);
        Assert.True(play == null);

        Next("PlayButton(Clone)");
        Engine.Step(0.9f);
        Tap("PlayButton(Clone)");
        Assert.Equal("ingame/perfect", Last());
        // A tap at 0.9 s scores "perfect": 29 + 5 = 34.
        Assert.Equal(34, Score());

        Next("PressButton(Clone)");
        press = Find("PressButton(Clone)");
        Engine.Step(4.1f);
        Assert.True(press == null);
        Assert.Equal("ingame/miss", Last());
        // An untapped press button is removed as a miss and adds nothing.
        Assert.Equal(34, Score());
    }

    [Fact]
    public void TappedButtonWhoseMoveOutlastsItHoldsTheNextBackTenSeconds()
    {
        Load("RacePage");
        Find("player").GetComponent<Animator>().clipLength = 10f;
        Engine.Step(0.5f);
        Tap("Go");
        Next("PlayButton(Clone)");
        Engine.Step(0.1f);
        Tap("PlayButton(Clone)");
        Engine.Step(3.5f);
        Assert.False(Shown("PlayButton(Clone)"));
        // With a 10 s clip, the next button comes 8 to 8.9 s after the check.
        Assert.InRange(Next("PlayButton(Clone)"), 8f, 8.9f);
    }

    [Fact]
    public void RaceEndRanksPressOnlyScoringSecondAndTheRowClimbsToIt()
    {
        Load("RacePage");
        Engine.Step(0.5f);
        Race(false, true);
        Assert.Equal("end", RaceTests.State());
        Engine.Step(1.2f);
        Assert.Equal("ingame/audience_cheer", Last());
        // Scoring only the presses places second, and the page's rank index is 2.
        Assert.Equal(2, RacePageManager.Instance.m_rankIndex);
        Assert.True(Shown("3"));
        Engine.Step(1f);
        Assert.Equal("Race/1", Last());
        Assert.False(Shown("3"));
        // The "3" marker gives way to "2" along with the Race/1 clip.
        Assert.True(Shown("2"));
        Next("RankPopup(Clone)");
        Engine.Step(0.1f);
        Assert.False(Shown("PracticePopup(Clone)"));
        RankPopup rank = Find("RankPopup(Clone)").GetComponent<RankPopup>();
        Assert.Equal(2, rank.currentRank);
        // The player's row starts below and climbs to 100 within 3.5 s, while the row it passes
        // drops to 0. The player then sits in that row with its highlight on.
        Assert.InRange(rank.ranks[1].anchoredPosition.y, -200f, -150f);
        Assert.Equal(100f, rank.ranks[2].anchoredPosition.y, 3);
        Engine.Step(3.5f);
        Assert.Equal(100f, rank.ranks[1].anchoredPosition.y, 3);
        Assert.Equal(0f, rank.ranks[2].anchoredPosition.y, 3);
        Assert.Equal(rank.ranks[1], rank.players[2].parent);
        Assert.True(rank.ranks[1].GetChild(0).GetChild(1).gameObject.activeSelf);

        Tap("Close");
        Transform podium = Find("podium").transform;
        // The player stands on podium step 1, the one for second place.
        Assert.Equal(podium.GetChild(1), Find("player").transform.parent.parent);
    }

    [Fact]
    public void FirstPlaceStandsOnTopAndEachMedalBringsTheNextPlateUntilDoneGoesToTheMap()
    {
        UnlockManager.instance.SetMapLevel(3);
        Load("RacePage");
        Engine.Step(0.5f);
        Race(true, true);
        Engine.Step(5f);
        Assert.Equal(1, Find("RankPopup(Clone)").GetComponent<RankPopup>().currentRank);
        Engine.Step(3.5f);
        Tap("Close");
        RacePageManager page = RacePageManager.Instance;
        Transform podium = Find("podium").transform;
        Assert.Equal(podium.GetChild(0), Find("player").transform.parent.parent);
        // Medal i hangs on podium step i.
        for (int i = 0; i < 3; i++)
            Assert.Equal(podium.GetChild(i), page.medals[i].parent.parent.parent);

        Next("finger");
        Assert.Equal(page.medalPlates[0].position, page.finger.position);
        Engine.Step(1.5f);
        float from = page.medalPlates[0].position.y;
        // After 1.5 s the finger is 60 to 80 % of the way up from plate 0 toward medal 2's height.
        Assert.InRange((page.finger.position.y - from) / (page.medals[2].position.y - from), 0.6f, 0.8f);

        string[] places = { "place3", "place2", "place1" };
        for (int i = 0; i < 3; i++)
        {
            // Medals go to place3, place2 and place1 in that order. Each one shows its sprite,
            // plays the cheer and hides the finger, and the finger then points at the next plate.
            Drag("plateMedal" + (i + 1), places[i]);
            Assert.True(Find(places[i]).transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled);
            Assert.Equal("ingame/audience_cheer", Last());
            Assert.False(Shown("finger"));
            if (i < 2)
            {
                Next("finger");
                Assert.Equal(page.medalPlates[i + 1].position, page.finger.position);
            }
        }
        Engine.Step(1f);
        Tap("Done");
        Engine.Step(0.1f);
        Assert.Equal("MapPage", Scene());
        // Finishing the round at level 3 raises the map level to 6 and counts one completion.
        Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
    }
}
