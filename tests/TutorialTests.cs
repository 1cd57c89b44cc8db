/*
 * Plays a first launch from empty settings through the tutorial round. It then checks that
 * finishing unlocks the menu and saves that the tutorial was seen.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void FirstLaunchPlaysTheTutorialToEndTutorial()
    {
        Play.Start("");
        // The bonus wheel stays hidden until the tutorial ends.
        Assert.Empty(Play.Boxes("BonusWheelButton"));
        Play.StartRound();
        Play.Wait(0.3f);
        Assert.Equal("TUTORIAL", Play.Text("Score"));

        // The finger points at the next block to crush; five crushes drop ten gems.
        Play.WaitUntil(() =>
        {
            // Taps wherever the finger points, pausing so the finger can move to the next block.
            Play.TapBlock(GameObject.FindGameObjectWithTag("TutorialFinger").transform.position);
            Play.Wait(0.2f);
            return GameObject.FindGameObjectsWithTag("Gem").Length == 10;
        }, 60f);
        Play.Wait(0.5f);
        Play.WaitUntil(() =>
        {
            // Dragging across the gems collects all ten.
            Play.DragOverGems();
            return Play.Text("GemCount") == "10 x";
        }, 10f);
        Play.Wait(0.5f);

        // The first upgrade costs exactly those ten gems.
        Play.Tap("Upgrade1");
        Assert.Equal("1", Play.Text("Level1"));
        Assert.Equal("0 x", Play.Text("GemCount"));

        // The block rain cannot be tapped and ends the tutorial round.
        Play.WaitUntil(() => Play.Boxes("EndTutorialButton").Count == 1, 60f);
        Play.Tap("EndTutorialButton");
        Play.Wait(1f);

        // Ending the tutorial saves ShowTutorial as 1, the value the other tests pass to skip it.
        Assert.Equal(1, Play.Saved("ShowTutorial"));
        Assert.Equal(1, Play.Saved("BasePower1"));
        Assert.Single(Play.Boxes("BonusWheelButton"));
        Assert.Single(Play.Boxes("PlayButton"));
        Assert.Empty(Host.Errors);
    }
}
