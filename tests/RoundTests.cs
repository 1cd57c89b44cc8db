/*
 * Drives whole rounds through the Play harness and checks game rules against what appears on
 * screen, in saved settings and among tagged scene objects. Each test starts from a settings
 * string, where ShowTutorial=1 skips the tutorial, then calls StartRound before it waits or taps.
 * Waits advance game time, so the expected counts follow from the spawn timer and the tap rate.
 * Most tests end by requiring that Host.Errors stayed empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Read anew on each use, so counts taken before and after a wait differ as blocks spawn and
    /// get crushed.
    /// </summary>
    private static GameObject[] Blocks => GameObject.FindGameObjectsWithTag("Block");

    [Fact]
    public void ARoundSpawnsBlocksIntoFivePilesOnTheTimer()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        Assert.Equal("0", Play.Text("Score"));
        // Starting a round must also report the banner ad through Play.Printed.
        Assert.Contains("ads: banner shown", Play.Printed);

        Play.Wait(1f);
        int first = Blocks.Length;
        // Between one second and 2.3 seconds, the spawn timer must add at least one block.
        Play.Wait(1.3f);
        Assert.True(Blocks.Length > first);
        // The on-screen BlockCount must equal the number of live tagged blocks, and the limit
        // starts at 7.
        Assert.Equal(Blocks.Length, Play.Number("BlockCount"));
        Assert.Equal("/ 7", Play.Text("BlockLimit"));
        float[] pileX = { 0f, 2.45f, -2.45f };
        // Clamping an offset to ±0.01 leaves it unchanged only when it is already that close, so
        // each block must sit within 0.01 of a pile x. A block at 2.455 matches the 2.45 pile,
        // because its offset of 0.005 survives the clamp.
        Assert.All(Blocks, b => Assert.Contains(pileX, x => Mathf.Clamp(b.transform.position.x - x, -0.01f, 0.01f) == b.transform.position.x - x));
    }

    [Fact]
    public void TappingABlockLowersItsWeightAndACrushDropsAGemAndTheBlocksAbove()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        GameObject lower = null;
        GameObject upper = null;
        Play.WaitUntil(() =>
        {
            // A lower block is one with another block exactly 0.83 higher and 0.02 lower on z.
            // Unity's Vector3 equality is approximate, so tiny float drift still matches.
            lower = Blocks.FirstOrDefault(b => Blocks.Any(a => a.transform.position == b.transform.position + new Vector3(0f, 0.83f, -0.02f)));
            upper = Blocks.FirstOrDefault(a => lower != null && a.transform.position == lower.transform.position + new Vector3(0f, 0.83f, -0.02f));
            return upper != null;
        }, 20f);
        // Both may have just popped in.
        Play.Wait(0.3f);
        Vector3 slot = lower.transform.position;
        TMPro.TextMeshPro weight = lower.GetComponent<TMPro.TextMeshPro>();
        int before = int.Parse(weight.text);
        int score = Play.Number("Score");
        int gems = GameObject.FindGameObjectsWithTag("Gem").Length;

        // One tap removes one weight point and shows a "-1" damage number.
        Play.TapBlock(slot);
        Assert.Contains("DamageNumber: \"-1\"", Play.Screen);
        Assert.Equal((before - 1).ToString(), weight.text);
        // The number rises a little and stays in view while it fades.
        Play.Wait(0.3f);
        Assert.Contains("DamageNumber: \"-1\"", Play.Screen);
        // Keeps tapping the same slot until the block deactivates, and the activeSelf check stops
        // the taps once it is gone.
        Play.WaitUntil(() =>
        {
            if (lower.activeSelf)
            {
                Play.TapBlock(slot);
            }
            return !lower.activeSelf;
        }, 5f);

        // A crush scores one point and drops one gem.
        Assert.Equal(score + 1, Play.Number("Score"));
        Assert.Equal(gems + 1, GameObject.FindGameObjectsWithTag("Gem").Length);
        // The block above falls into the crushed block's slot.
        Assert.Equal(slot, upper.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ABlockHitTwiceOnTheFrameItIsCrushedIsRemovedOnce()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        Play.Wait(1.5f);
        int count = Blocks.Length;
        Block block = Blocks[0].GetComponent<Block>();

        // As two shots landing together do.
        block.GotHit(200);
        // Whatever the block weighs, the first 200-point hit crushes it. The second hit must
        // neither score again, remove another block nor raise an error.
        block.GotHit(200);
        Assert.Equal("1", Play.Text("Score"));
        Assert.Equal(count - 1, Blocks.Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SeventyFiveTapsGiveFiveSecondsOfPowerMode()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        int taps = 0;
        // A tap counts only when TapABlock reports that it hit a block, and 75 such hits switch
        // the skybox to power mode.
        Play.WaitUntil(() =>
        {
            if (Play.TapABlock())
            {
                taps++;
            }
            return taps == 75;
        }, 60f);

        Assert.Equal("PowerModeSkybox", RenderSettings.skybox.name);
        Play.WaitUntil(Play.TapABlock, 3f);
        // In power mode, a tap takes 10 weight instead of 1.
        Assert.Contains("DamageNumber: \"-10\"", Play.Screen);
        // Power mode lasts five seconds, and then the normal skybox returns.
        Play.Wait(5f);
        Assert.Equal("Skybox", RenderSettings.skybox.name);
    }

    [Fact]
    public void GemsFlyToTheCounterWhenTappedOrByThemselves()
    {
        // A weight limit of 20 keeps the round going while the gems wait.
        Play.Start("ShowTutorial=1 GemCount=5 WeightLevel=13");
        Play.StartRound();
        // Taps until at least two gems lie on the field.
        Play.WaitUntil(() =>
        {
            Play.TapABlock();
            return GameObject.FindGameObjectsWithTag("Gem").Length >= 2;
        }, 20f);
        int lying = GameObject.FindGameObjectsWithTag("Gem").Length;
        Play.WaitUntil(() => Play.Boxes("Gem").Count > 0, 1f);

        // Tapping one gem sends only that gem to the counter, so 5 becomes 6.
        Play.Tap("Gem");
        Play.Wait(0.5f);
        Assert.Equal("6 x", Play.Text("GemCount"));

        Play.Wait(6f);
        // Left alone for six seconds, every lying gem reaches the counter by itself, giving 5 plus
        // the number counted.
        Assert.Equal((5 + lying) + " x", Play.Text("GemCount"));
    }

    [Fact]
    public void ClearingEveryPileGivesAClearBonusThatGrowsEachTime()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        string bonus = null;
        int scoreBefore = 0;
        Play.WaitUntil(() =>
        {
            // The score is read before each tap, so the tap that clears the last pile can be
            // checked by itself.
            scoreBefore = Play.Number("Score");
            Play.TapABlock();
            bonus = Play.Text("ClearBonus");
            return bonus != null;
        }, 30f);
        Assert.Equal("CLEAR BONUS +3", bonus);
        // That tap adds 1 for the crush plus the bonus of 3, and the next full clear must pay 6.
        Assert.Equal(scoreBefore + 1 + 3, Play.Number("Score"));

        Play.WaitUntil(() =>
        {
            Play.TapABlock();
            return Play.Text("ClearBonus") == "CLEAR BONUS +6";
        }, 30f);
    }

    [Fact]
    public void EachSpawnWeighsAsMuchAsItsLevel()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        Play.Wait(3.2f);

        // Spawns at levels 1 to 4 so far.
        Assert.Equal(1 + 2 + 3 + 4, Blocks.Sum(b => int.Parse(b.GetComponent<TMPro.TextMeshPro>().text)));
    }

    [Fact]
    public void CrushingBackUnderTheLimitCancelsTheGameOver()
    {
        Play.Start("ShowTutorial=1");
        Play.StartRound();
        // Waits for the limit warning, then taps until fewer than 7 blocks remain.
        Play.WaitUntil(() => Play.Text("Warning") != null, 30f);
        Play.WaitUntil(() =>
        {
            Play.TapABlock();
            return Blocks.Length < 7;
        }, 2f);

        // Four more seconds pass without a game over, which shows that the pending end was
        // cancelled.
        Play.Wait(4f);
        Assert.False(GameController.gameOver);
        Assert.Null(Play.Text("GameOverScore"));
    }

    [Fact]
    public void AFullWeightBarLevelsUpAndTheLimitTopsOutAtMax()
    {
        Play.Start("ShowTutorial=1 WeightLevelProgress=99");
        Play.StartRound();
        // One point on top of progress 99 fills the bar. After the game over, the saved level is 1
        // and the progress restarts at 0.
        Play.WaitUntil(() => Play.TapABlock() && Play.Number("Score") >= 1, 20f);
        Play.WaitForGameOver();
        Assert.Equal(1, Play.Saved("WeightLevel"));
        Assert.Equal(0, Play.Saved("WeightLevelProgress"));
        Play.Continue();
        Play.StartRound();
        // The next round's limit is 8 instead of 7.
        Assert.Equal("/ 8", Play.Text("BlockLimit"));

        Play.Start("ShowTutorial=1 WeightLevel=12");
        Play.RoundToGameOver();
        // Level 12 shows a limit of 19 and no next limit. With 7 at level 0 and 8 at level 1, the
        // limit is 7 plus the level.
        Assert.Equal("19", Play.Text("WeightLimit"));
        Assert.Equal("MAX", Play.Text("NextWeightLimit"));
    }

    [Fact]
    public void TheWeightLimitEndsTheRoundWithScoreBestAndWeightProgress()
    {
        Play.Start("ShowTutorial=1 BestScore=1");
        Play.StartRound();
        // Scoring at least 3 beats the saved best of 1.
        Play.WaitUntil(() => Play.TapABlock() && Play.Number("Score") >= 3, 20f);
        int score = Play.Number("Score");

        Play.WaitForGameOver();
        Assert.Equal(score.ToString(), Play.Text("GameOverScore"));
        Assert.Equal("BEST: " + score, Play.Text("Best"));
        Assert.Equal("NEW HIGH SCORE!", Play.Text("NewHighScore"));
        // At level 0, the limit is 7 and the next one is 8.
        Assert.Equal("7", Play.Text("WeightLimit"));
        Assert.Equal("8", Play.Text("NextWeightLimit"));
        // Progress started at 0, so the saved progress equals the round's score, which is also the
        // new best.
        Assert.Equal(score, Play.Saved("WeightLevelProgress"));
        Assert.Equal(score, Play.Saved("BestScore"));

        Play.Continue();
        // Continuing returns to the menu with a single play button.
        Assert.Single(Play.Boxes("PlayButton"));
        Assert.Empty(Host.Errors);
    }
}
