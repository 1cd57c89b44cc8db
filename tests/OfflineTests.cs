/*
 * Checks the offline shop and the reward for time away, using a local NTP server so that a saved
 * last time can be set a chosen number of minutes in the past.
 */
using UnityEngine;
using Xunit;

public class OfflineTests
{
    private static string MinutesAgo(double minutes)
    {
        // InternetTime is pointed at an NTP server started on loopback, so NtpTime reads that
        // server's clock; a result of 0 fails the test as a failed query.
        Ntp.NtpServer.Start("127.0.0.1", 123);
        InternetTime.ntpServer = "127.0.0.1";
        double now = InternetTime.NtpTime();
        Assert.NotEqual(0d, now);
        // Times are in milliseconds, so 3 minutes moves the saved time back by 180000; the
        // invariant culture keeps a dot as the decimal sign whatever the machine's locale.
        return (now - minutes * 60000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Fact]
    public void TheOfflineShopSellsLevelsForGemsUpToMax()
    {
        Play.Start("ShowTutorial=1 GemCount=350 OfflineMulti=3");
        Play.Tap("OfflineShopButton");
        Play.Wait(1f);
        // Each offline level is worth 30 gems here: level 3 gives 90, level 4 gives 120 and the
        // top level 5 gives 150.
        Assert.Equal("90", Play.Text("OfflineGems"));
        Assert.Equal("120", Play.Text("NextOfflineGems"));
        Assert.Equal("400", Play.Text("OfflinePrice"));

        Play.Tap("UpgradeOfflineButton");
        Assert.Equal("350 x", Play.Text("GemCount"));
        Play.Start("ShowTutorial=1 GemCount=950 OfflineMulti=3");
        Play.Tap("OfflineShopButton");
        Play.Wait(1f);
        Play.Tap("UpgradeOfflineButton");
        Play.Tap("UpgradeOfflineButton");
        Assert.Equal("MAX", Play.Text("OfflinePrice"));
        Assert.Equal("150", Play.Text("MaxOfflineGems"));
        // Two buys from 950 leave 50, so together they cost 900: 400 and then 500.
        Assert.Equal("50 x", Play.Text("GemCount"));
        Assert.Equal(5, Play.Saved("OfflineMulti"));
        Assert.Equal(50, Play.Saved("GemCount"));

        Play.Tap("BackButton");
        Play.Wait(1f);
        Assert.Single(Play.Boxes("PlayButton"));
    }

    [Fact]
    public void BackAfterThreeMinutesAPopupPaysHalfAGemAMinuteTimesTheLevel()
    {
        Play.Start("ShowTutorial=1 GemCount=10 OfflineMulti=2 LastTimeString=" + MinutesAgo(3));
        Assert.Equal("2", Play.Text("OfflineGemsEarned"));

        Play.Tap("OfflinePopup");
        Assert.Equal("12 x", Play.Text("GemCount"));
        Assert.Equal(12, Play.Saved("GemCount"));
        Assert.Empty(Play.Boxes("OfflinePopup"));
    }

    [Fact]
    public void TheOfflineRewardNeedsTwoMinutesAndStopsAtSixHours()
    {
        Play.Start("ShowTutorial=1 OfflineMulti=1 LastTimeString=" + MinutesAgo(1.5));
        Assert.Empty(Play.Boxes("OfflinePopup"));

        Play.Start("ShowTutorial=1 OfflineMulti=2 BonusSpins=1 LastTimeString=" + MinutesAgo(600));
        // 600 minutes is past the six-hour cap, and 360 equals 360 minutes at half a gem a minute
        // times OfflineMulti 2.
        Assert.Equal("360", Play.Text("OfflineGemsEarned"));
        Assert.Equal(4, Play.Saved("BonusSpins"));
    }
}
