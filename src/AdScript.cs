using Heyzap;
using UnityEngine;

/// <summary>
/// Ads on the GameController object: the banner during rounds, an interstitial every few rounds
/// and the rewarded video that pays gems after a game over.
/// </summary>
public class AdScript : MonoBehaviour
{
    /// <summary>Rounds since the last interstitial; StartNewGame counts them.</summary>
    public int gameCounter;
    private GameController gameC;

    private void Awake()
    {
        gameC = GetComponent<GameController>();
    }

    public void ShowBanner(bool show)
    {
        if (show)
        {
            HZBannerAd.Show();
        }
        else
        {
            HZBannerAd.Hide();
        }
    }

    /// <summary>
    /// Runs on the promo square's cycle: every third round below a combined upgrade level of 20,
    /// every second round from 20, on the round the square is not shown.
    /// </summary>
    public void CheckAndShowAds(int combinedUpgradeLevel)
    {
        int roundsPerAd = combinedUpgradeLevel < 20 ? 3 : 2;
        if (gameCounter >= roundsPerAd)
        {
            gameCounter = 0;
            HZInterstitialAd.Show();
        }
    }

    public void ShowVideoAdForCoins()
    {
        // As BonusWheel.ShowVideoAdForSpins: input stays blocked until the ad reports a complete or
        // incomplete result.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("incentivized_result_complete"))
            {
                gameC.AddIncentivizedGems();
                gameC.SaveVariables();
                HZIncentivizedAd.Fetch();
                GameController.canClickButtons = true;
                gameC.loadIndicator.SetActive(false);
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                HZIncentivizedAd.Fetch();
                GameController.canClickButtons = true;
                gameC.loadIndicator.SetActive(false);
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
        HZIncentivizedAd.Show();
    }
}
