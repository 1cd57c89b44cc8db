/*
 * Drives the main menu's animated show and hide by chaining LeanTween tweens on scene objects,
 * with coroutines staggering buttons and spawning sparkles on the mini wheel. ShowMainMenu and
 * HideMainMenu move the same title, helper bases, settings button and side buttons between their
 * shown and hidden positions. The tap-to-play text pulses through a callback loop gated by
 * loopTapText. The settings panel is instantiated on the camera, and the startTutorial flag passes
 * the choice made in HideSettings to DestroySettings. LateUpdate forwards taps on tagged colliders
 * to their button scripts while a game-over or tutorial screen is up.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using PathologicalGames;
using System;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	public GameObject mainMenu;
	public GameObject titleText;
	/// <summary>
	/// Needs at least two entries: index 0 is the shown Y and index 1 the hidden Y of the title.
	/// </summary>
	public float[] titleTextYPos;

	public TextMeshPro tapToPlayText;
	/// <summary>
	/// Gates the fade ping-pong: clearing it makes the next completion callback start no new tween.
	/// </summary>
	bool loopTapText;
	/// <summary>
	/// LeanTween id of the fade tween currently running, kept so it can be cancelled.
	/// </summary>
	int fadeID;

	public GameObject[] mainMenuBtns;
	public GameObject[] mainMenuBtns2;
	public float[] mainMenuBtnYPos;

	GameObject activeShopGO;
	public GameObject settingsGO;
	GameObject tempSettings;
	bool volumeOn=true; // sound on/off

	GameController gameC;
	SoundController soundC;

	public GameObject startGameCollider;
	public GameObject weightScale;
	public GameObject[] helperBases;

	public GameObject scoreText;
	public GameObject startGameParticles;
	public GameObject miniWheel;
	public GameObject clockBtn;
	public GameObject exklamationGO;

	public GameObject settingsButton;
	public GameObject tapPowerScale;

	bool startTutorial;

	void Awake()
	{
		// Both tagged objects must exist in the scene, or GetComponent is called on null.
		gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so this reacts to a press only while gameOver or
	/// showTutorial is true. The raycast then reaches 100 units from the main camera.
	/// </summary>
	void LateUpdate(){
		// TAP BUTTON CHECKS
		// collider button check on gameover
		if(Input.GetMouseButtonDown(0) && GameController.gameOver || Input.GetMouseButtonDown(0) && GameController.showTutorial){
			// detect button tap
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if( Physics.Raycast(ray, out hit, 100.0f) ){
				// Objects tagged "Button" must carry a TalleraButton, and "UpgradeBtn" an
				// UpgradeButton, or GetComponent returns null here.
				if( hit.transform.tag == "Button" ){
					// get script on button and activate function
					hit.transform.GetComponent<TalleraButton>().Action();
				}else if( hit.transform.tag == "UpgradeBtn" ){
					// get script on button and activate function
					hit.transform.GetComponent<UpgradeButton>().Action();
				}
			}
		}
	}

	public void ShowWeightScale(){
		LeanTween.cancel (weightScale);
		LeanTween.moveLocalX (weightScale, 0f, 0.5f).setEase(LeanTweenType.easeOutQuint);
	}

	public void HideWeightScale(){
		LeanTween.cancel (weightScale);
		LeanTween.moveLocalX (weightScale, -4, 0.2f).setEase(LeanTweenType.easeOutQuint);
	}

	/// <summary>
	/// HideSettings starts this by its string name, which lets StopCoroutine("ShowMainMenu") halt
	/// it.
	/// </summary>
	public IEnumerator ShowMainMenu(){
		mainMenu.SetActive (true);

		LeanTween.moveLocalY (Camera.main.gameObject, -2f, 0.5f).setEase(LeanTweenType.easeOutQuint);

		LeanTween.cancel (titleText);
		LeanTween.moveLocalY (titleText, titleTextYPos [0], 0.5f).setEase(LeanTweenType.easeOutQuint);

		FadeTapTextCoroutine ();

		for (int i = 0; i < helperBases.Length; i++) {
			LeanTween.cancel (helperBases [i]);
			LeanTween.moveLocalY (helperBases [i], -8.2f, 0.15f);
		}

		ToggleSettingsButton (true);

		StartCoroutine("ToggleNewMenuButtons", true);

		startGameCollider.SetActive (true);
		startGameCollider.transform.localScale = Vector3.zero;
		LeanTween.scale (startGameCollider, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutExpo);

		if (!GameController.showTutorial) {
			miniWheel.SetActive (true);
			miniWheel.transform.localScale = Vector3.zero;
			LeanTween.scale (miniWheel, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutExpo);

			// exklamation sparkleys
			if (CryptoPlayerPrefs.GetInt ("BonusSpins", 3) != 0 || CryptoPlayerPrefs.GetInt ("RoundsForSpinCounter", 0) == 10) {
				StartCoroutine ("SpawnWheelExklamations");
			}
				
			clockBtn.SetActive (true);
			clockBtn.transform.localScale = Vector3.zero;
			LeanTween.scale (clockBtn, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutExpo);

			// The only yield sits inside the tutorial check, so during the tutorial the coroutine
			// ends at once.
			yield return 0;
		}
	}

	public void MoveScoreTextIn(){
		scoreText.SetActive(true);
		LeanTween.moveLocalY (scoreText, 7.4f, 0.3f).setEase(LeanTweenType.easeOutQuint);
	}

	public void MoveScoreTextOut(){
		LeanTween.moveLocalY (scoreText, 12, 0.2f).setEase(LeanTweenType.easeOutQuint);
	}

	public void HideMainMenu(bool hideBases){
		StopCoroutine ("ShowMainMenu");
		StopCoroutine ("SpawnWheelExklamations");

		LeanTween.moveLocalY (Camera.main.gameObject, -1.25f, 0.3f).setEase(LeanTweenType.easeOutQuint);

		LeanTween.cancel (titleText);
		// The menu root is deactivated only after the title finishes leaving, so the slide stays
		// visible.
		LeanTween.moveLocalY (titleText, titleTextYPos [1], 0.11f).setOnComplete (SetMainMenuInactive);

		ToggleSettingsButton (false);

		// Stops a staggered move-in still in progress so it can't push later buttons back in over
		// this move-out.
		StopCoroutine("ToggleNewMenuButtons");
		StartCoroutine("ToggleNewMenuButtons", false);

		// Hiding the bases drops them to -15 quickly; otherwise they ease to -7.35 and stay partly
		// visible.
		if (hideBases) {
			for (int i = 0; i < helperBases.Length; i++) {
				LeanTween.cancel (helperBases [i]);
				LeanTween.moveLocalY (helperBases [i], -15, 0.15f);
			}
		} else {
			for (int i = 0; i < helperBases.Length; i++) {
				LeanTween.cancel (helperBases [i]);
				LeanTween.moveLocalY (helperBases [i], -7.35f, 0.3f).setEase(LeanTweenType.easeOutQuint);
			}
		}

		miniWheel.SetActive (false);
		clockBtn.SetActive (false);


		// Clearing the flag before cancelling keeps FadeTapTextIn/Out from restarting the loop.
		loopTapText = false;

		LeanTween.cancel (fadeID);
		// This 0.1s fade to alpha 0 is not stored in fadeID.
		LeanTween.value (this.gameObject, tapToPlayText.color, new Color (tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 0f), 0.1f).setOnUpdate ((Color val) => {
			tapToPlayText.color = val;
		});
	}

	public void HideStartGameCollider(bool showParticles){
		// show particles
		if( showParticles ){
			// The particle prefab comes from the "MainPool" pool at the collider's position,
			// before the collider is disabled.
			PoolManager.Pools ["MainPool"].Spawn (startGameParticles.transform, startGameCollider.transform.position, Quaternion.identity);
		}

		startGameCollider.SetActive (false);
	}

	void SetMainMenuInactive(){
		mainMenu.SetActive (false);
	}

	void FadeTapTextCoroutine(){
		// Alpha starts at 0 so the text fades in instead of popping up at its last alpha.
		tapToPlayText.color = new Color (tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 0f);	// start hide
		tapToPlayText.gameObject.SetActive (true);

		loopTapText = true;
		FadeTapTextIn ();
	}

	void SetTapTextInActive(){
		tapToPlayText.gameObject.SetActive (false);
	}

	void FadeTapTextIn(){
		if (loopTapText) {
			LeanTween.cancel (fadeID);
			// Fades in over 1s, then FadeTapTextOut fades out over 1s and calls back here. Alpha
			// goes 0→1→0→1 until loopTapText is false.
			fadeID = LeanTween.value (this.gameObject, tapToPlayText.color, new Color (tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 1f), 1f).setOnUpdate ((Color val) => {
				tapToPlayText.color = val;
			}).setOnComplete (FadeTapTextOut).id;
		}
	}

	void FadeTapTextOut(){
		if (loopTapText) {
			LeanTween.cancel (fadeID);
			fadeID = LeanTween.value (this.gameObject, tapToPlayText.color, new Color (tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 0f), 1f).setOnUpdate ((Color val) => {
				tapToPlayText.color = val;
			}).setOnComplete (FadeTapTextIn).id;
		}
	}

	public void ShowGameOverScreen(GameObject gameOverScreen){
		HideWeightScale ();
		ToggleTapPowerScale (false);

		// Placed at Y 20 so it drops down to Y 1 each time.
		gameOverScreen.transform.localPosition = new Vector3 (0f, 20f, 0f);
		LeanTween.moveLocalY (gameOverScreen, 1f, 0.5f).setEase(LeanTweenType.easeOutCirc);
	}

	/// <summary>
	/// Flips global audio between 0 and 1, saves the matching 0/1 under "Volume" and returns the
	/// new state.
	/// </summary>
	public bool SoundOnOff(){
		if (volumeOn) {
			AudioListener.volume = 0;
			volumeOn = false;
			CryptoPlayerPrefs.SetInt ("Volume", 0);
		} else {
			AudioListener.volume = 1;
			volumeOn = true;
			CryptoPlayerPrefs.SetInt ("Volume", 1);
		}
		return volumeOn;	// volume on
	}

	public void ShowSettings(){
		// tempSettings being non-null blocks a second settings panel from being opened while one
		// exists.
		if (activeShopGO == null && tempSettings==null) {	// not in shop
			soundC.PlaySound ("button");

			loopTapText = false;

			StopCoroutine ("ShowMainMenu");
			HideMainMenu (true);
			tempSettings = Instantiate (settingsGO, Vector3.zero, Quaternion.identity);
			tempSettings.transform.parent = Camera.main.transform;
			// Starts at local X -16 on the camera; the tween then moves it to world X 0.
			tempSettings.transform.localPosition = new Vector3 (-16f, -1.4f, 1f);
			tempSettings.transform.localEulerAngles = Vector3.zero;
			LeanTween.moveX (tempSettings, 0f, 0.55f).setEase (LeanTweenType.easeOutExpo);

			HideStartGameCollider (false);
		}
	}

	public void HideSettings(bool startTutorial){
		// Stored for DestroySettings, which runs after the slide-out tween finishes.
		this.startTutorial = startTutorial;

		if (!startTutorial) {
			soundC.PlaySound ("button");
			StartCoroutine ("ShowMainMenu");
		} else {
			// With the tutorial chosen, the menu is skipped and a game starts at once.
			gameC.StartNewGame ();
		}

		LeanTween.cancel (tempSettings);
		LeanTween.moveX (tempSettings, -16f, 0.55f).setEase (LeanTweenType.easeOutExpo).setOnComplete (DestroySettings);
	}

	void DestroySettings(){
		Destroy (tempSettings);
		tempSettings = null;

		// Re-enabling the start collider only on the menu path keeps it off while the tutorial
		// game runs.
		if (!startTutorial) {
			startGameCollider.SetActive (true);
		} else {
			// Reset so the next close defaults to the menu path.
			startTutorial = false;
		}
	}

	IEnumerator SpawnWheelExklamations(){
		// Loops forever; it ends only when HideMainMenu stops it by name.
		while (true) {
			exklamationGO.SetActive (true);

			// X lands in 0.5–1.2 and Y in 0.35–0.7. Each axis is negated with 50% odds below
			// (Range(0, 2) yields 0 or 1), so the sparkle appears in one of four quadrants around
			// the wheel.
			exklamationGO.transform.localPosition = new Vector3 (UnityEngine.Random.Range (0.5f, 1.2f), UnityEngine.Random.Range (0.35f, 0.7f), -0.1f);

			if (UnityEngine.Random.Range (0, 2) == 0) {
				exklamationGO.transform.localPosition = new Vector3 (-exklamationGO.transform.localPosition.x, exklamationGO.transform.localPosition.y, -0.1f);	// flip x
			}
			if (UnityEngine.Random.Range (0, 2) == 0) {
				exklamationGO.transform.localPosition = new Vector3 (exklamationGO.transform.localPosition.x, -exklamationGO.transform.localPosition.y, -0.1f);	// flip y
			}

			// One object is reused, so each spawn restarts the scale from 0 and replaces the
			// previous sparkle.
			exklamationGO.transform.localScale = new Vector3 (0f, 0f, 1f);
			float tmpf = UnityEngine.Random.Range (0.75f, 1.5f);
			LeanTween.scale (exklamationGO, new Vector3 (tmpf, tmpf, 1f), 0.75f).setEase(LeanTweenType.easeOutBounce).setOnComplete (ExklInactive);

			// A wait of 0.75–0.9s can end as the 0.75s scale tween ends. ExklInactive may then
			// hide the object just after it is shown again.
			yield return new WaitForSeconds (UnityEngine.Random.Range (0.75f, 0.9f));
		}
	}

	void ExklInactive(){
		exklamationGO.SetActive (false);
	}

	void ToggleSettingsButton(bool moveIn){
		LeanTween.cancel (settingsButton);
		if (moveIn) {
			LeanTween.moveLocalX (settingsButton, 1f, 0.25f).setEase (LeanTweenType.easeOutCirc);
		} else {
			LeanTween.moveLocalX (settingsButton, -1f, 0.25f).setEase (LeanTweenType.easeOutCirc);
		}
	}

	public void ToggleTapPowerScale(bool moveIn){
		LeanTween.cancel (tapPowerScale);
		if (moveIn) {
			LeanTween.moveLocalX (tapPowerScale, 0.6f, 0.25f).setEase (LeanTweenType.easeOutCirc);
		} else {
			LeanTween.moveLocalX (tapPowerScale, -2f, 0.25f).setEase (LeanTweenType.easeOutCirc);
		}
	}

	// new main menu btns
	IEnumerator ToggleNewMenuButtons(bool moveIn){
		// Moving in, each button starts 0.05s after the previous one. Moving out, every button
		// starts in the same frame.
		for( int i=0; i<mainMenuBtns2.Length; i++ ){
			LeanTween.cancel (mainMenuBtns2 [i]);
			if (moveIn) {
				LeanTween.moveLocalX (mainMenuBtns2 [i], -0.7f, 0.25f).setEase (LeanTweenType.easeOutCirc);
				yield return new WaitForSeconds (0.05f);
			} else {
				LeanTween.moveLocalX (mainMenuBtns2 [i], 1.5f, 0.1f).setEase (LeanTweenType.easeOutCirc);
			}
		}
		yield return 0;
	}
}
