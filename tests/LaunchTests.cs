/*
 * Launches with saved gems, a station level and bonus spins, and checks that they show on screen,
 * that the bonus wheel opens and that nothing reached Host.Errors.
 */
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchShowsTheSavedGemsStationsAndSpins()
    {
        Play.Start("ShowTutorial=1 GemCount=42 BasePower1=3 BonusSpins=2");

        Assert.Equal("42 x", Play.Text("GemCount"));
        Assert.Equal("3", Play.Text("Level1"));
        Assert.Equal("25", Play.Text("Price1"));
        Assert.Single(Play.Boxes("PlayButton"));

        Play.Tap("BonusWheelButton");
        Play.Wait(1f);
        Assert.Equal("SPINS: 2", Play.Text("Spins"));
        Assert.Empty(UnityEngine.Host.Errors);
    }
}
