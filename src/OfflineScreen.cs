/*
 * The upgrade screen for the offline reward multiplier. upgradeStatus is the level stored under
 * OfflineMulti, the same key OfflinePopup reads, and it also indexes upgradePrices. When the level
 * reaches the array's length, the screen shows MAX. Buying deducts gems, raises the level,
 * refreshes the labels and background, saves the game, and then stores the new level.
 */
using UnityEngine;
using TMPro;

public class OfflineScreen : MonoBehaviour {
	GameController gameC;
	SoundController soundC;
	AdScript adController;
    int upgradeStatus;

	public TextMeshPro gemPrice;
	public int[] upgradePrices;
	int activeUpgradePrice;
	public GameObject[] bgs;

	public TextMeshPro upgradeStatusText;
	public TextMeshPro upgradeStatusText2;
	public TextMeshPro upgradeStatusTextMax;
	public GameObject arrowGO;

	// Use this for initialization
	void Awake () {
		gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
		adController = GameObject.FindGameObjectWithTag("GameController").GetComponent<AdScript>();
		upgradeStatus = CryptoPlayerPrefs.GetInt("OfflineMulti", 0);

		activeUpgradePrice = upgradeStatus;

		// At or past the last price, the screen hides the before-and-after labels and the arrow
		// and shows only the final multiplier.
		if(activeUpgradePrice >= upgradePrices.Length)
		{
			gemPrice.text = "MAX";
			upgradeStatusText.gameObject.SetActive(false);
			upgradeStatusText2.gameObject.SetActive(false);
			arrowGO.SetActive(false);
			upgradeStatusTextMax.gameObject.SetActive(true);
			upgradeStatusTextMax.text = (upgradeStatus * 30).ToString();
		}
		else
		{
			gemPrice.text = upgradePrices[activeUpgradePrice].ToString();
		}

		// The labels show level times 30, then the next level's value: level 2 reads 60 and 90.
		upgradeStatusText.text = (upgradeStatus * 30).ToString();
		upgradeStatusText2.text = ((1 + upgradeStatus) * 30).ToString();

		CheckBG();
	}

	public void UpgradeBtnPressed()
	{
		// The index is clamped to the last price so that a maxed level can still be read; the
		// level check on the next line blocks the purchase itself.
		int comparePriceIndex = activeUpgradePrice;
		if(comparePriceIndex >= upgradePrices.Length)
		{
			comparePriceIndex = upgradePrices.Length - 1;
		}

		if(GameController.gemCount >= upgradePrices[comparePriceIndex] && upgradeStatus < upgradePrices.Length)
		{
			// The index is in range here because the condition required upgradeStatus below the
			// array length.
			GameController.gemCount = GameController.gemCount - upgradePrices[activeUpgradePrice];
			upgradeStatus += 1;
			activeUpgradePrice = upgradeStatus;

			if(activeUpgradePrice >= upgradePrices.Length)
			{
				gemPrice.text = "MAX";
				upgradeStatusText.gameObject.SetActive(false);
				upgradeStatusText2.gameObject.SetActive(false);
				arrowGO.SetActive(false);
				upgradeStatusTextMax.gameObject.SetActive(true);
				upgradeStatusTextMax.text = (upgradeStatus * 30).ToString();
			}
			else
			{
				gemPrice.text = upgradePrices[activeUpgradePrice].ToString();
			}

			upgradeStatusText.text = (upgradeStatus * 30).ToString();
			upgradeStatusText2.text = ((upgradeStatus + 1) * 30).ToString();


			CheckBG();
			gameC.GemCollected(0);
			gameC.SaveVariables();
			soundC.PlaySound("upgrade");
			
			// The level is written after SaveVariables, as a separate preference.
			CryptoPlayerPrefs.SetInt("OfflineMulti", upgradeStatus);

		}
	}

	void CheckBG()
	{
		int comparePriceIndex = activeUpgradePrice;
		if(comparePriceIndex >= upgradePrices.Length)
		{
			comparePriceIndex = upgradePrices.Length - 1;
		}

		// bgs[0] is the affordable look; bgs[1] shows when gems are short or the level is maxed.
		if(GameController.gemCount < upgradePrices[comparePriceIndex] || upgradeStatus >= upgradePrices.Length)
		{
			bgs[0].SetActive(false);
			bgs[1].SetActive(true);
		}
		else
		{
			bgs[0].SetActive(true);
			bgs[1].SetActive(false);
		}
	}

	public void BackBtnPressed()
	{
		soundC.PlaySound("button");
		gameC.BackFromBonusWheel();
		Destroy(gameObject);
	}
}
