/*
 * Passes the rate prompt's yes and no buttons to the GameController found by tag.
 */
using UnityEngine;

public class RatePopup : MonoBehaviour {
	GameController gameC;
	// Use this for initialization
	void Awake () {
		gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	public void YesBtn()
	{
		gameC.RatePopupYes();
	}

	public void NoBtn()
	{
		gameC.RatePopupNo();
	}
}
