/*
 * Starts a game from a settings string, plays rounds to game over and checks the ad and promo
 * lines gathered in Play.Printed, along with on-screen texts and saved values.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// Regex.Escape makes dots and other signs in the line literal, so the result counts exact,
    /// non-overlapping copies of the line in everything printed so far.
    /// </summary>
    private static int Count(string line) => Regex.Matches(Play.Printed, Regex.Escape(line)).Count;

    [Fact]
    public void AfterAGameOverAVideoPaysTheGemsItOffers()
    {
        Play.Start("ShowTutorial=1 GemCount=5 BasePower1=20 BasePower2=10");
        Play.RoundToGameOver();
        Play.WaitUntil(() => Play.Text("VideoAdText") != null, 3f);
        // The doubled backslash makes this a literal backslash followed by n, not a line break.
        Assert.Equal("GET 100\\n GEMS!", Play.Text("VideoAdText"));
        int gems = GameController.gemCount;

        Play.Tap("VideoAdButton");
        Assert.Contains("ads: rewarded video played", Play.Printed);
        Assert.Equal(gems + 100 + " x", Play.Text("GemCount"));
        Assert.Equal(gems + 100, Play.Saved("GemCount"));
        Assert.True(GameController.canClickButtons);
        Assert.False(GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().loadIndicator.activeSelf);
    }

    [Fact]
    public void RoundsShowTheBannerAndBelowLevelTwentyAnInterstitialEveryThirdRound()
    {
        Play.Start("ShowTutorial=1");
        Play.RoundToGameOver();
        Assert.Contains("ads: banner shown", Play.Printed);
        Assert.Contains("promo: square fetched", Play.Printed);
        Play.Continue();
        Play.RoundToGameOver();
        Assert.Contains("promo: square shown at 289.8 x 201.6", Play.Printed);
        // Printed output builds up over the whole test, so counts of 0 and then 1 across three
        // rounds mean the interstitial waits for the third round.
        Assert.Equal(0, Count("ads: interstitial shown"));
        Play.Continue();
        Assert.Contains("promo: square removed", Play.Printed);
        Play.RoundToGameOver();
        Assert.Equal(1, Count("ads: interstitial shown"));
    }

    [Fact]
    public void FromLevelTwentyAnInterstitialComesEverySecondRound()
    {
        Play.Start("ShowTutorial=1 BasePower1=20");
        Play.RoundToGameOver();
        Assert.Equal(0, Count("ads: interstitial shown"));
        Play.Continue();
        Play.RoundToGameOver();
        Assert.Equal(1, Count("ads: interstitial shown"));
    }
}
