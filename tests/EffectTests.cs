/*
 * Checks the menu decorations, sounds, particles and load indicator by finding live components
 * with Object.FindObjectsOfType and watching their values change as Play.Wait advances time.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// First throws InvalidOperationException when no such component exists, so a missing object
    /// fails the test here.
    /// </summary>
    private static T One<T>() where T : Component => Object.FindObjectsOfType<T>().First();

    [Fact]
    public void SoundsPlayByNameAndTheDecorationsMove()
    {
        Play.Start("ShowTutorial=1");
        ClockButton clock = One<ClockButton>();
        MiniWheel wheel = One<MiniWheel>();
        TextMeshPro tapToPlay = Object.FindObjectsOfType<TextMeshPro>().First(t => t.name == "TapToPlay");
        float hand = clock.clockB1.localEulerAngles.z;
        float ring = wheel.miniWheel1.transform.localEulerAngles.z;
        float alpha = tapToPlay.color.a;
        Transform sparkle = One<MainMenu>().exklamationGO.transform;
        float sparkleAngle = sparkle.localEulerAngles.z;
        // Each value read above is expected to differ after half a second, showing that the
        // decoration has moved or faded.
        Play.Wait(0.5f);
        Assert.NotEqual(sparkleAngle, sparkle.localEulerAngles.z);
        Assert.NotEqual(hand, clock.clockB1.localEulerAngles.z);
        Assert.NotEqual(ring, wheel.miniWheel1.transform.localEulerAngles.z);
        Assert.NotEqual(alpha, tapToPlay.color.a);

        Play.StartRound();
        SoundController sound = One<SoundController>();
        Assert.True(sound.startGame.isPlaying);
        // Play.TapABlock is itself the condition, so it is called until it returns true or the 3
        // seconds run out.
        Play.WaitUntil(Play.TapABlock, 3f);
        Assert.True(sound.hit.isPlaying);
        Assert.InRange(sound.hit.pitch, 0.4f, 0.65f);
        // The particles are taken right after the tap, and 1.2 seconds later they are expected to
        // be inactive.
        GameObject tapParticles = One<WaitAndDestroy>().gameObject;
        DamageIndicator damage = One<DamageIndicator>();
        Play.Wait(0.2f);
        Assert.InRange(damage.tmPro.color.a, 0.5f, 0.8f);
        Play.Wait(1f);
        Assert.False(tapParticles.activeSelf);
    }

    [Fact]
    public void TheBonusWheelSoundRisesWithThePrize()
    {
        Play.Start("ShowTutorial=1");
        SoundController sound = One<SoundController>();
        // Clip 0 up to 10 gems, 1-2 below 30, 3-4 up to 100, 5-6 above.
        int Tier(int multi, int worth)
        {
            foreach (AudioSource s in sound.bonusWheelSounds)
            {
                s.Stop();
            }
            sound.PlayBonusWheelSound(multi, worth);
            // The index of the first playing clip maps to a tier as (index + 1) / 2: 0 gives 0, 1
            // and 2 give 1, 3 and 4 give 2, 5 and 6 give 3. If none plays, FindIndex's -1 also
            // gives 0.
            return (System.Array.FindIndex(sound.bonusWheelSounds, s => s.isPlaying) + 1) / 2;
        }

        Assert.Equal(0, Tier(1, 10));
        Assert.Equal(1, Tier(3, 5));
        Assert.Equal(2, Tier(3, 10));
        Assert.Equal(2, Tier(4, 25));
        Assert.Equal(3, Tier(5, 25));
    }

    [Fact]
    public void TheLoadIndicatorGivesInputBackAfterFiveSeconds()
    {
        Play.Start("ShowTutorial=1");
        GameObject indicator = One<GameController>().loadIndicator;
        GameController.canClickButtons = false;
        indicator.SetActive(true);

        // Waits of 4.9 and then 5.1 seconds in total bracket the five-second release.
        Play.Wait(4.9f);
        Assert.False(GameController.canClickButtons);
        Play.Wait(0.2f);
        Assert.True(GameController.canClickButtons);
        Assert.False(indicator.activeSelf);
    }
}
