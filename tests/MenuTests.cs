/*
 * Drives the settings panel, the rating question and the share, leaderboard, achievement and
 * follow buttons, checking on-screen texts, saved values, AudioListener.volume and the lines in
 * Play.Printed.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SettingsTurnTheSoundOffAddGemsAndClose()
    {
        Play.Start("ShowTutorial=1 GemCount=7");
        Play.Tap("SettingsButton");
        Play.Wait(1f);
        // Play.Boxes gives none for the play button while settings are open.
        Assert.Empty(Play.Boxes("PlayButton"));

        Play.Tap("SoundButton");
        // Sound off is checked both live on AudioListener.volume and in the saved Volume value.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0, Play.Saved("Volume"));
        Play.Tap("SoundButton");
        Assert.Equal(1f, AudioListener.volume);
        Play.Tap("AddGemsButton");
        // The 7 saved gems plus 500 from the button give 507, both shown and saved.
        Assert.Equal("507 x", Play.Text("GemCount"));
        Assert.Equal(507, Play.Saved("GemCount"));

        Play.Tap("CloseButton");
        Play.Wait(1f);
        Assert.Empty(Play.Boxes("CloseButton"));
        Assert.Single(Play.Boxes("PlayButton"));
    }

    [Fact]
    public void SettingsReplayTheTutorialOrResetAllProgress()
    {
        Play.Start("ShowTutorial=1 GemCount=70 BasePower1=4");
        Play.Tap("SettingsButton");
        Play.Wait(1f);
        Play.Tap("ReplayTutorialButton");
        Play.Wait(1f);
        Assert.Equal("TUTORIAL", Play.Text("Score"));

        // A second Play.Start begins again from the same settings, so the reset is checked apart
        // from the tutorial replay.
        Play.Start("ShowTutorial=1 GemCount=70 BasePower1=4");
        Play.Tap("SettingsButton");
        Play.Wait(1f);
        Play.Tap("ResetButton");
        Play.Wait(1f);
        Assert.Equal("0 x", Play.Text("GemCount"));
        Assert.Null(Play.Text("Level1"));
        Assert.Empty(Play.Boxes("BonusWheelButton"));
        Assert.Equal(0, Play.Saved("GemCount"));
        // After a reset the station level is saved as -1 and its Level1 text is gone.
        Assert.Equal(-1, Play.Saved("BasePower1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AScoreOf150AsksForARatingOnce()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        // The score is read only after a tap that returned true, because && stops at a failed tap;
        // the 60 seconds bound the whole loop.
        Play.WaitUntil(() => Play.TapABlock() && Play.Number("Score") >= 150, 60f);
        Play.WaitForGameOver();

        Assert.NotNull(Play.Text("RateQuestion"));
        Assert.DoesNotContain("interstitial", Play.Printed);
        Play.Tap("RateYesButton");
        Assert.Contains("open url: market://details?id=com.example.blocks", Play.Printed);
        Assert.Null(Play.Text("RateQuestion"));
        // Only the saved ShowPopup value of 0 stands for "once" here; no later round is played.
        Assert.Equal(0, Play.Saved("ShowPopup"));
    }

    [Fact]
    public void ShareFollowLeaderboardAchievementsAndSessionAnalytics()
    {
        Play.Start("ShowTutorial=1 SessionRounds=2 SessionBest=9");
        // The previous session's rounds and best score are reported at launch, and SessionRounds
        // is then saved back as 0.
        Assert.Contains("analytics: lastSession sessionRoundsPlayed=2, roundsPlayed=0, sessionBestScore=9", Play.Printed);
        Assert.Equal(0, Play.Saved("SessionRounds"));

        Play.StartRound();
        Play.WaitUntil(() => Play.TapABlock() && Play.Number("Score") >= 2, 20f);
        Play.WaitForGameOver();
        string score = Play.Text("GameOverScore");
        Play.Tap("ShareButton");
        Assert.Contains("share: OMG! I just crushed " + score + " Blocks", Play.Printed);
        Play.Continue();

        Play.Tap("LeaderboardButton");
        Assert.Contains("leaderboards: YOUR_LEADERBOARD_ID ", Play.Printed);
        Play.Tap("AchievementsButton");
        Assert.Contains("achievements:", Play.Printed);
        Play.Tap("SettingsButton");
        Play.Wait(1f);
        Play.Tap("TwitterFollowButton");
        Play.Tap("DeveloperLikeButton");
        Assert.Contains("currentActivity.TwitterFollow()", Play.Printed);
        Assert.Contains("currentActivity.FacebookAndroidLikeTallera()", Play.Printed);
    }
}
