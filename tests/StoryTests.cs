/*
 * Tests the story page, which registers one module and plays Story/1 on load, then hides each page
 * and plays the next clip on a timer before loading MapPage. Skip advances at once, and the
 * skipped page's timer must not advance again.
 */
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    [Fact]
    public void StoryNarratesThreePagesThenLoadsTheMap()
    {
        Load("StoryPage");
        Assert.Equal(new[] { "libiistyle_noncore_story" }, ModuleManager.Instance.modules);
        Assert.Equal(new[] { "Story/1" }, AudioSource.played);
        // Page1 lasts 6 s, Page2 11 s, Page3 8 s, then 7 s more before MapPage.
        Engine.Step(6f);
        Assert.False(Shown("Page1"));
        Assert.Equal("Story/2", Last());
        Engine.Step(11f);
        Assert.False(Shown("Page2"));
        Assert.Equal("Story/3", Last());
        Engine.Step(8f);
        Assert.Equal("Story/4", Last());
        Assert.Equal("StoryPage", Scene());
        Engine.Step(7f);
        Assert.Equal("MapPage", Scene());
    }

    [Fact]
    public void SkipAdvancesAtOnceAndCancelsThePendingTimer()
    {
        Load("StoryPage");
        Engine.Step(3f);
        Tap("Skip");
        Assert.False(Shown("Page1"));
        Assert.Equal(new[] { "Story/1", "UI/shiny", "Story/2" }, AudioSource.played);
        Assert.Equal(1, Find("skipParticle").GetComponent<Particle2DSystem>().playCount);
        Engine.Step(10.5f);
        // Page2 is still up 10.5 s after the skip, so the old 6-second Page1 timer did not fire;
        // one more second passes Page2's 11 seconds.
        Assert.True(Shown("Page2"));
        Engine.Step(1f);
        Assert.False(Shown("Page2"));
        Assert.Equal("Story/3", Last());
    }
}
