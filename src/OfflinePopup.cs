/*
 * Shows the offline gem reward multiplied by the stored OfflineMulti level. Pressing it credits
 * the gems, saves, plays sounds, spawns particles and destroys the popup.
 */
using UnityEngine;
using TMPro;

public class OfflinePopup : MonoBehaviour {

	public TextMeshPro gemText;
	public GameObject particles;
	int gemCount;
	GameController gameC;
	SoundController soundC;
	int multi;
	// Use this for initialization
	void Awake () {
		gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
		// This is read once in Awake, and a level of 0 makes every reward 0.
		multi = CryptoPlayerPrefs.GetInt("OfflineMulti", 0);
	}

	public void StartCounting(int newGems)
	{
		// For example, 40 gems at level 3 shows and pays 120.
		newGems = newGems * multi;
		gemCount = newGems;
		gemText.text = newGems.ToString();
	}

	public void PopupPressed()
	{
		// The popup flag is cleared before the save, so the saved state no longer shows the popup.
		gameC.GemCollected(gemCount);
		gameC.showingOfflinePopup = false;
		gameC.SaveVariables();
		soundC.PlaySound("button");
		soundC.PlaySound("upgrade");
		Instantiate(particles, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
