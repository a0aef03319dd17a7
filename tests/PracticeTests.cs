/*
 * Drives the PracticePage scene, where four items must be dragged onto their targets in a fixed
 * order: dress, shoes, glasses, comb. The hand hint moves to each next target in turn. HandReaches
 * waits 2.6 s and then compares positions as strings, so they must match to the printed precision.
 * The last item starts a timed comb sequence, after which Next leads to the practice race.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PracticeTests : GameTest
{
    static string Pos(string name)
    {
        return Find(name).transform.position.ToString();
    }

    static void HandReaches(string target)
    {
        Engine.Step(2.6f);
        Assert.Equal(Pos(target), Pos("handTips"));
    }

    [Fact]
    public void DressShoesGlassesAndCombInTurnThenNextStartsThePracticeRace()
    {
        Load("PracticePage");
        Assert.Equal(new[] { "libiistyle_minigame_figureskatingpractise" }, ModuleManager.Instance.modules);
        Assert.Equal(new[] { "Practice/0" }, AudioSource.played);
        HandReaches("dressTarget");
        // The particle is read from the page-wide manager, so its play count keeps adding up
        // across all the items.
        Particle2DSystem particle = GamePageManager.gamePageInstance.quanpingsmallParticle;

        Drag("dressItem", "dressTarget");
        Assert.False(Shown("top") || Shown("skirt"));
        Assert.True(Shown("newDress") && Shown("uiDress"));
        Assert.Equal(1, particle.playCount);
        Assert.Equal("UI/shiny", AudioSource.played[1]);
        // After the sparkle, one of two praise clips plays.
        Assert.Contains(AudioSource.played[2], new[] { "Practice/1", "Practice/2" });
        HandReaches("shoesTarget");

        Drag("shoesItem", "shoesTarget");
        Assert.False(Shown("shoe"));
        Assert.True(Shown("newShoe") && Shown("uiShoe"));
        HandReaches("glassesTarget");

        Drag("glassesItem", "glassesTarget");
        Assert.True(Find("glass").GetComponent<SpriteRenderer>().enabled);
        // Three items dressed means three particle plays, one each.
        Assert.Equal(3, particle.playCount);
        HandReaches("combTarget");

        Drag("combItem", "combTarget");
        Assert.True(Shown("comb"));
        Assert.False(Shown("combItem") || Shown("Next"));
        Engine.Step(4f);
        List<string> played = new List<string>(AudioSource.played);
        // The comb brushes three times within 4 s, then shows short hair, returns to (250, −350)
        // and shows Next.
        Assert.Equal(3, played.FindAll(delegate (string clip) { return clip == "Hair/effect/brush_hair"; }).Count);
        Assert.False(Shown("hair") || Shown("comb") || Shown("handTips"));
        Assert.True(Shown("shortHair") && Shown("Next"));
        Assert.Equal("(250.0, -350.0, 0.0)", Pos("combItem"));
        Assert.Equal("Practice/3", Last());
        Engine.Step(2.8f);
        // Practice/3 stays the last clip for 2.8 s, and Practice/4 follows within a further 0.3 s.
        Assert.Equal("Practice/3", Last());
        Engine.Step(0.3f);
        Assert.Equal("Practice/4", Last());

        Tap("Next");
        Engine.Step(0.1f);
        Assert.True(GameDataManager.Instance.isPractice);
        Assert.Equal("RacePage", Scene());
    }

    [Fact]
    public void ItemDroppedOffItsTargetOrOutOfTurnChangesNothingAndGoesBack()
    {
        Load("PracticePage");
        Drag("shoesItem", "shoesTarget");
        // Shoes out of turn, and the dress on the wrong target, both return to their start spots.
        // No clip plays and nothing changes.
        Drag("dressItem", "shoesTarget");
        Assert.Equal("(250.0, 50.0, 0.0)", Pos("shoesItem"));
        Assert.Equal("(250.0, 250.0, 0.0)", Pos("dressItem"));
        Assert.True(Shown("shoe") && Shown("top") && Shown("skirt"));
        Assert.False(Shown("newShoe") || Shown("newDress"));
        Assert.Equal(new[] { "Practice/0" }, AudioSource.played);

        // The dress is still accepted afterwards on its own target.
        Drag("dressItem", "dressTarget");
        Assert.True(Shown("newDress"));
        Assert.False(Shown("newShoe"));
    }
}
