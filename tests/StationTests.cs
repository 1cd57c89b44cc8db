/*
 * Buys and loads helper stations with gems, then checks prices, saved levels and what each station
 * fires during a round. Station n is set through BasePower n, bought with button Upgrade n, and
 * its level and price show as Level n and Price n.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StationTests
{
    [Fact]
    public void GemsBuyAStationThatShootsBlocksDuringARound()
    {
        Play.Start("ShowTutorial=1 GemCount=100");
        // At level 0 the price is 10 gems. After buying, level 1 costs 15, and the 10 spent gems
        // are taken from both the screen and the save.
        Assert.Equal("10", Play.Text("Price2"));

        Play.Tap("Upgrade2");
        Assert.Equal("1", Play.Text("Level2"));
        Assert.Equal("15", Play.Text("Price2"));
        Assert.Equal("90 x", Play.Text("GemCount"));
        Assert.Equal(1, Play.Saved("BasePower2"));
        Assert.Equal(90, Play.Saved("GemCount"));

        // Nobody taps: the station's shots crush the blocks.
        Play.StartRound();
        // With no taps, the score reaching 2 comes from the station's Helper shots.
        Play.WaitUntil(() => Play.Number("Score") >= 2, 15f);
        Assert.NotEmpty(Object.FindObjectsOfType<Helper>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheUpgradeIsOfferedOnlyWhenAffordableAndStopsAtMax()
    {
        Play.Start("ShowTutorial=1 GemCount=280 BasePower1=54");
        Assert.Single(Play.Boxes("Upgrade3"));
        // At level 54 the price is 280, exactly the number of gems held.
        Assert.Equal("280", Play.Text("Price1"));

        Play.Tap("Upgrade1");
        // Buying reaches level 55, shown as MAX with no price or button, and spending all 280 gems
        // leaves none to offer station 3.
        Assert.Equal("MAX", Play.Text("Level1"));
        Assert.Equal("0 x", Play.Text("GemCount"));
        Assert.Null(Play.Text("Price1"));
        Assert.Empty(Play.Boxes("Upgrade1"));
        Assert.Empty(Play.Boxes("Upgrade3"));
        Assert.Equal(55, Play.Saved("BasePower1"));
    }

    [Fact]
    public void AStationLoadedAtLevelFourFiresAsFastAsOneBoughtToIt()
    {
        Play.Start("ShowTutorial=1 GemCount=100 BasePower1=3 BasePower2=4");
        Play.Tap("Upgrade1");
        Assert.Equal("4", Play.Text("Level1"));

        HelperBase[] stations = Object.FindObjectsOfType<HelperBase>();
        HelperBase bought = stations.Single(s => s.helperNumber == 1);
        HelperBase loaded = stations.Single(s => s.helperNumber == 2);
        // The wait time must depend on the level alone, not on whether the level was bought or
        // loaded.
        Assert.Equal(bought.baseWaitTime, loaded.baseWaitTime);
    }

    [Theory]
    [InlineData(7, typeof(Helper2))]
    [InlineData(11, typeof(Rocket))]
    [InlineData(19, typeof(Laser))]
    [InlineData(27, typeof(StarShot))]
    [InlineData(31, typeof(RedShot))]
    [InlineData(43, typeof(SonicBoom))]
    public void AStationFiresTheShotOfItsLevelBandAndItHits(int level, System.Type shot)
    {
        // Each level falls in a band whose shot type must appear within five seconds and go on to
        // crush two blocks.
        Play.Start("ShowTutorial=1 WeightLevel=13 BasePower1=" + level);
        Play.StartRound();

        Play.WaitUntil(() => Object.FindObjectsOfType<MonoBehaviour>().Any(s => s.GetType() == shot), 5f);
        Play.WaitUntil(() => Play.Number("Score") >= 2, 15f);
        // Above the first band, the plain Helper shot is not used.
        Assert.DoesNotContain(Object.FindObjectsOfType<MonoBehaviour>(), s => s is Helper);
    }
}
