using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchShowsTheSavedGemsAndStations()
    {
        Play.Start("ShowTutorial=1 GemCount=42 BasePower1=3 BonusSpins=2");

        Assert.Equal("42 x", Play.Text("GemCount"));
        Assert.Equal("3", Play.Text("Level1"));
        Assert.Equal("25", Play.Text("Price1"));
        Assert.Single(Play.Boxes("PlayButton"));
        Assert.Single(Play.Boxes("BonusWheelButton"));
        Assert.Empty(UnityEngine.Host.Errors);
    }
}
