/*
 * Opens the bonus wheel from the menu and checks how spins are spent, earned and paid out. Spins
 * are read from the on-screen text, and saved values are checked separately because some change
 * before the wheel's animation ends.
 */
using UnityEngine;
using Xunit;

public class WheelTests
{
    /// <summary>
    /// Strips the "SPINS: " prefix and parses the rest, so it throws if the text has any other
    /// form.
    /// </summary>
    private static int Spins => int.Parse(Play.Text("Spins").Substring("SPINS: ".Length));

    [Fact]
    public void TheWheelSpinsStopsInnerThenOuterAndPaysPickTimesWorth()
    {
        Play.Start("ShowTutorial=1 GemCount=10 BonusSpins=2");
        Play.Tap("BonusWheelButton");
        Play.Wait(1f);
        Assert.Equal(2, Spins);

        Play.Tap("SpinButton");
        // A spin is spent and saved as soon as it starts.
        Assert.Equal(1, Play.Saved("BonusSpins"));
        Play.WaitUntil(() => Play.Boxes("StopButton").Count == 1, 5f);
        Play.Wait(0.37f);
        // The first stop halts the inner wheel, and the second stop halts the outer one.
        Play.Tap("StopButton");
        Play.Wait(0.61f);
        Play.Tap("StopButton");
        Play.Wait(0.5f);

        // Each wheel settles on a 45-degree sector; the prize is its multiplier times its worth.
        BonusWheel wheel = Object.FindObjectsOfType<BonusWheel>()[0];
        float inner = wheel.innerWheel.transform.localEulerAngles.z;
        float outer = wheel.outerWheel.transform.localEulerAngles.z;
        Assert.Equal(0f, inner % 45f, 2);
        Assert.Equal(0f, outer % 45f, 2);
        // A sector index is the angle divided by 45, rounded, modulo 8. So 270 degrees picks entry
        // 6, and 360 wraps around to entry 0.
        int prize = wheel.numberArray[(int)System.Math.Round(inner / 45f) % 8] * wheel.worthArray[(int)System.Math.Round(outer / 45f) % 8];
        Assert.Equal(prize.ToString(), Play.Text("WheelPrize"));
        // The prize shows first, and it reaches the gem count and the save only after this wait.
        Play.Wait(1.5f);
        Assert.Equal(10 + prize + " x", Play.Text("GemCount"));
        Assert.Equal(10 + prize, Play.Saved("GemCount"));
        Assert.Equal(1, Spins);

        Play.Tap("BackButton");
        Play.Wait(1f);
        Assert.Single(Play.Boxes("PlayButton"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FromCombinedLevelTwentyEveryWorthIsDoubled()
    {
        Play.Start("ShowTutorial=1 BasePower1=12 BasePower2=8");
        Play.Tap("BonusWheelButton");
        Play.Wait(1f);
        // Station levels 12 and 8 add up to 20, so the worth texts show doubled values.
        Assert.Equal("50", Play.Text("Worth0"));
        Assert.Equal("20", Play.Text("Worth4"));
    }

    [Fact]
    public void TheTenthRoundEarnsAFreeSpin()
    {
        Play.Start("ShowTutorial=1 RoundsForSpinCounter=9 BonusSpins=0");
        Play.RoundToGameOver();
        // Finishing the tenth round saves the counter at 10. Opening the wheel turns it into one
        // spin and resets it to 0.
        Assert.Equal(10, Play.Saved("RoundsForSpinCounter"));
        Play.Continue();

        Play.Tap("BonusWheelButton");
        Play.Wait(2f);
        Assert.Equal(1, Spins);
        Assert.Equal(0, Play.Saved("RoundsForSpinCounter"));
    }

    [Fact]
    public void EachSocialButtonGivesFiveSpinsOnceAndAVideoThree()
    {
        Play.Start("ShowTutorial=1 BonusSpins=0");
        Play.Tap("BonusWheelButton");
        Play.Wait(1.5f);

        Play.Tap("InstagramButton");
        Play.Wait(0.5f);
        // Each social button adds 5 spins and prints its platform name, and the video ad adds 3,
        // for 13 spins, which are saved.
        Assert.Equal(5, Spins);
        Assert.Contains("InstagramAndroid", Play.Printed);
        Play.Tap("FacebookButton");
        Play.Wait(0.5f);
        Assert.Equal(10, Spins);
        Play.Tap("WheelVideoAdButton");
        Assert.Equal(13, Spins);
        Assert.Equal(13, Play.Saved("BonusSpins"));

        Play.Tap("BackButton");
        Play.Wait(1f);
        Play.Tap("BonusWheelButton");
        Play.Wait(1.5f);
        // Reopening the wheel hides both social buttons, so each one pays only once.
        Assert.Empty(Play.Boxes("InstagramButton"));
        Assert.Empty(Play.Boxes("FacebookButton"));
    }
}
