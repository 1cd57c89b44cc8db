/*
 * Runs a two-ring bonus wheel that turns spins into gems. Awake reads saved progress, fills the
 * prize labels and builds every tween used later. ResetBonusWheel shows the idle screen: the spin,
 * back and ad buttons, plus the social and rounds-for-spin offers. A spin speeds up both rings in
 * Update until the stop button appears. Two stop presses then snap the inner ring (which picks the
 * multiplier) and the outer ring (which picks the worth). The outer ring's snap tween starts the
 * gem-collect animation, which pays out and resets the wheel. Spin counts are saved under
 * "BonusSpins" after each change.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using MovementEffects;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

public class BonusWheel : MonoBehaviour
{

    // public variables
    public float innerMaxSpeed = 250;
    public float outerMaxSpeed = -950;
    public GameObject innerWheel;
    public GameObject outerWheel;
    public GameObject spinButton;
    public GameObject stopButton;
    public GameObject startGameParticles;

    // private variables
    private float innerSpeed = 0;
    private float outerSpeed = 0;
    private bool innerWheelSpinning = false;
    private bool outerWheelSpinning = false;
    private bool innerMaxReached = false;
    private bool outerMaxReached = false;
    private bool showingStopButton = false;
    /// <summary>
    /// Snapped z angles that the stop tweens read as their end values. StopWheel sets them just
    /// before it runs each tween.
    /// </summary>
    private float finalInnerRotation;
    private float finalOuterRotation;
    private Effect<Transform, float> innerRotationStopEffect;
    private Effect<Transform, float> outerRotationStopEffect;
    private Sequence<Transform, Vector3> gemCollectSequence;
    private Effect<Transform, Vector3> gemCollectEffect1;
    private Effect<Transform, Vector3> gemCollectEffect2;
    private Sequence<Transform, float> showBtnSequence;
    private Effect<Transform, float> showBtnEffect;
    private GameController gameC;
    private SoundController soundC;

    // public variables
    public int[] numberArray;
    public int[] worthArray;

    // private variables
    private ObscuredInt remainingSpins = 0;
    /// <summary>
    /// pickedWorth already includes the multiplier. ChangeTextMesh divides it back out to get the
    /// base worth for the sound.
    /// </summary>
    private int pickedMulti;
    private int pickedWorth;
    /// <summary>
    /// Derived in Awake from upgrade levels. It scales every worth shown or paid.
    /// </summary>
    private int multiplier = 1;
    /// <summary>
    /// Number of lit lights toward a free spin. At 10, ShowRoundsForSpinBtns awards the spin.
    /// </summary>
    private ObscuredInt roundsForSpinCounter = 0;

    // public variables
    public GameObject gemCountGO;
    public TextMeshPro gemCountText;
    public TextMeshPro remainingSpinsText;
    public GameObject spinBtnBG1;
    public GameObject spinBtnBG2;
    public GameObject videoAdBtn;
    public GameObject videoAdBtnContainer;
    public GameObject backBtn;

    // private variables
    private AdScript adController;
    private Sequence<Transform, float> wobbleSequence;
    private Effect<Transform, float> wobbleEffect1;
    private Effect<Transform, float> wobbleEffect2;
    private bool showingVideoAdBtn = false;

    // public variables
    public TextMeshPro text25;
    public TextMeshPro text10;
    public TextMeshPro text5_1;
    public TextMeshPro text5_2;
    public TextMeshPro text3_1;
    public TextMeshPro text3_2;
    public TextMeshPro text1_1;
    public TextMeshPro text1_2;

    // private variables
    private int combinedUpgradeLevel;

    // public variables
    public GameObject instaBtn;
    public GameObject facebookBtn;
    public GameObject roundsSpinBtn;
    public GameObject[] roundsForSpinLights;
    public GameObject startGameParticles2;

    void Awake() {
        gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
        adController = GameObject.FindGameObjectWithTag("GameController").GetComponent<AdScript>();
        // Integer division, then plus one. For example, upgrade levels summing to 45 give 45 / 20
        // = 2, so the multiplier is 3; sums from 0 to 19 give a multiplier of 1.
        combinedUpgradeLevel = CryptoPlayerPrefs.GetInt("BasePower1", 0) + CryptoPlayerPrefs.GetInt("BasePower2", 0) + CryptoPlayerPrefs.GetInt("BasePower3", 0);
        multiplier = combinedUpgradeLevel / 20;
      multiplier += 1;
        roundsForSpinCounter = CryptoPlayerPrefs.GetInt("RoundsForSpinCounter", 0);

        // Indexes 1, 2 and 3 each appear on two labels, so those values show twice on the wheel.
        text25.text = (worthArray[0] * multiplier).ToString();
        text1_1.text = (worthArray[1] * multiplier).ToString();
        text1_2.text = (worthArray[1] * multiplier).ToString();
        text5_1.text = (worthArray[2] * multiplier).ToString();
        text5_2.text = (worthArray[2] * multiplier).ToString();
        text3_1.text = (worthArray[3] * multiplier).ToString();
        text3_2.text = (worthArray[3] * multiplier).ToString();
        text10.text = (worthArray[4] * multiplier).ToString();

        remainingSpins = CryptoPlayerPrefs.GetInt("BonusSpins", 3);
        remainingSpinsText.text = "SPINS: " + remainingSpins.ToString();

        // Snaps the inner ring from its current angle to finalInnerRotation with an elastic ease.
        // Nothing follows when it ends.
        innerRotationStopEffect = new Effect<Transform, float>() {
            Duration = 0.3f,
            RetrieveStart = (tform, last) => {
                return tform.localEulerAngles.z;
            },
            RetrieveEnd = (tform) => {
                return finalInnerRotation;
            },
            OnUpdate = (tform, val) => {
                tform.localEulerAngles = new Vector3(tform.localEulerAngles.x, tform.localEulerAngles.y, val);
            }
        };
        innerRotationStopEffect.CalculatePercentDone = Extensions.Easing.ElasticOut;

        // Same snap for the outer ring, but its OnDone starts the payout. The outer ring is always
        // stopped second, so this is where the result is known.
        outerRotationStopEffect = new Effect<Transform, float>() {
            Duration = 0.3f,
            RetrieveStart = (tform, last) => {
                return tform.localEulerAngles.z;
            },
            RetrieveEnd = (tform) => {
                return finalOuterRotation;
            },
            OnUpdate = (tform, val) => {
                tform.localEulerAngles = new Vector3(tform.localEulerAngles.x, tform.localEulerAngles.y, val);
            },
            OnDone = tform => {
                ChangeTextMesh();
            }
        };
        outerRotationStopEffect.CalculatePercentDone = Extensions.Easing.ElasticOut;

        // First leg of the gem flight: the count label eases to a fixed local spot above the wheel
        // over 0.6 seconds.
        gemCollectEffect1 = new Effect<Transform, Vector3>() {
            Duration = 0.6f,
            RetrieveStart = (tform, last) => {
                return tform.localPosition;
            },
            RetrieveEnd = (tform) => {
                return new Vector3(0, 5.95f, 2);
            },
            OnUpdate = (tform, val) => {
                tform.localPosition = val;
            }
        };
        gemCollectEffect1.CalculatePercentDone = Extensions.Easing.Pow5Out;
        // Second leg: the label accelerates in world space to the object tagged "GemCount", which
        // is looked up when the leg starts.
        gemCollectEffect2 = new Effect<Transform, Vector3>() {
            Duration = 0.3f,
            RetrieveStart = (tform, last) => {
                return tform.position;
            },
            RetrieveEnd = (tform) => {
                return GameObject.FindGameObjectWithTag("GemCount").transform.position;
            },
            OnUpdate = (tform, val) => {
                tform.position = val;
            }
        };
        gemCollectEffect2.CalculatePercentDone = Extensions.Easing.Pow4In;
        // The sequence runs the two legs in order. Its OnComplete pays out the gems.
        gemCollectSequence = new Sequence<Transform, Vector3>() {
            Effects = new Effect<Transform, Vector3>[] { gemCollectEffect1, gemCollectEffect2 },
            Reference = transform,
            ContinueIf = me => me != null
        };
        gemCollectSequence.OnComplete = instance => CountAndGiveGems();

        // Shared pop-in used for every button. It scales from 0 to 1 over 0.2 seconds, so callers
        // set the scale to zero first.
        showBtnEffect = new Effect<Transform, float>() {
            Duration = 0.2f,
            RetrieveStart = (tform, last) => {
                return 0f;
            },
            RetrieveEnd = (tform) => {
                return 1f;
            },
            OnUpdate = (tform, val) => {
                tform.localScale = new Vector3(val, val, 1);
            }
        };
        showBtnEffect.CalculatePercentDone = Extensions.Easing.Pow3Out;
        showBtnSequence = new Sequence<Transform, float>() {
            Effects = new Effect<Transform, float>[] { showBtnEffect },
            Reference = transform,
            ContinueIf = me => me != null
        };

        // Two 0.1-second legs that scale up to 1.1 and back, used to draw attention to the
        // video-ad button.
        wobbleEffect1 = new Effect<Transform, float>() {
            Duration = 0.1f,
            RetrieveStart = (tform, last) => {
                return 1f;
            },
            RetrieveEnd = (tform) => {
                return 1.1f;
            },
            OnUpdate = (tform, val) => {
                tform.localScale = new Vector3(val, val, 1);
            }
        };
        wobbleEffect1.CalculatePercentDone = Extensions.Easing.SineOut;
        wobbleEffect2 = new Effect<Transform, float>() {
            Duration = 0.1f,
            RetrieveStart = (tform, last) => {
                return 1.1f;
            },
            RetrieveEnd = (tform) => {
                return 1f;
            },
            OnUpdate = (tform, val) => {
                tform.localScale = new Vector3(val, val, 1);
            }
        };
        wobbleEffect2.CalculatePercentDone = Extensions.Easing.SineIn;
        wobbleSequence = new Sequence<Transform, float>() {
            Effects = new Effect<Transform, float>[] { wobbleEffect1, wobbleEffect2 },
            Reference = transform,
            ContinueIf = me => me != null
        };
    }

    /// <summary>
    /// Returns the wheel to idle after Awake's caller or after each payout. It clears the spin
    /// state so Update stops turning and the stop button can show again next spin.
    /// </summary>
    public void ResetBonusWheel() {
        gemCountGO.SetActive(true);
        // Puts the gem label back at its start spot, since the collect sequence moved it away.
        gemCountGO.transform.localPosition = new Vector3(0, 3.5f, 2);
        innerWheelSpinning = false;
        outerWheelSpinning = false;
        innerMaxReached = false;
        outerMaxReached = false;
        innerSpeed = 0;
        outerSpeed = 0;
        showingStopButton = false;
        spinButton.SetActive(true);
        spinButton.transform.localScale = Vector3.zero;
        Movement.Run(spinButton.transform, showBtnSequence);
        backBtn.SetActive(true);
        backBtn.transform.localScale = Vector3.zero;
        Movement.Run(backBtn.transform, showBtnSequence);
        // The two backgrounds show whether a spin is available. spinBtnBG2 is the one shown at
        // zero spins.
        if (remainingSpins == 0) {
            spinBtnBG1.SetActive(false);
            spinBtnBG2.SetActive(true);
        }
        else {
            spinBtnBG1.SetActive(true);
            spinBtnBG2.SetActive(false);
        }
        remainingSpinsText.gameObject.SetActive(true);
        remainingSpinsText.transform.localScale = Vector3.zero;
        Movement.Run(remainingSpinsText.transform, showBtnSequence);

        showingVideoAdBtn = false;
        StartCoroutine(CheckVideoAds());
        // Started by name so StartSpinning can stop them by name.
        StartCoroutine("ShowSocialBtns");
        StartCoroutine("ShowRoundsForSpinBtns");
    }

    /// <summary>
    /// Stops the idle offers before spinning so their tweens do not end with the buttons still
    /// visible.
    /// </summary>
    private void StartSpinning() {
        StopCoroutine("ShowSocialBtns");
        StopCoroutine("ShowRoundsForSpinBtns");
        HideSocialBtns();
        HideRoundsForSpinBtns();

        innerWheelSpinning = true;
        outerWheelSpinning = true;
        soundC.PlaySound("startGame");
    }

    /// <summary>
    /// Speed grows by a fixed 20 per frame, not per second, so the ramp length depends on frame
    /// rate. The inner ring passes 250 at 260 after 13 frames; the outer ring reaches -960 after 48
    /// frames. Each speed then holds.
    /// </summary>
    void Update() {
        if (innerWheelSpinning) {
            if (innerSpeed < innerMaxSpeed) {
                innerSpeed += 20f;
            }
            else {
                if(!innerMaxReached) {
                    innerMaxReached = true;
                }
            }
            innerWheel.transform.Rotate(0, 0, innerSpeed * Time.deltaTime);
        }

        if (outerWheelSpinning) {
            if (outerSpeed > outerMaxSpeed) {
                outerSpeed -= 20f;
            }
            else {
                if (!outerMaxReached) {
                    outerMaxReached = true;
                }
            }
            outerWheel.transform.Rotate(0, 0, outerSpeed * Time.deltaTime);
        }

        // The stop button appears only once both rings are at full speed. The flag makes this
        // happen once per spin.
        if (outerMaxReached && innerMaxReached && !showingStopButton) {
            showingStopButton = true;
            ShowStopButton();
        }
    }

    /// <summary>
    /// Ignored when no spins are left or when input is globally blocked, for example while an ad is
    /// showing.
    /// </summary>
    public void SpinButtonPressed() {
        if (remainingSpins > 0 && GameController.canClickButtons) {
            PoolManager.Pools["MainPool"].Spawn(startGameParticles, spinButton.transform.position, Quaternion.identity);
            spinButton.SetActive(false);
            remainingSpins--;
            remainingSpinsText.text = "SPINS: " + remainingSpins.ToString();
            CryptoPlayerPrefs.SetInt("BonusSpins", remainingSpins);
            remainingSpinsText.gameObject.SetActive(false);
            StartSpinning();
            soundC.PlaySound("hit");
            // The ad button and its wobble are dropped for the rest of the spin.
            Timing.KillCoroutines("WaitAndWobbleBonus");
            videoAdBtnContainer.SetActive(false);
            PoolManager.Pools["MainPool"].Spawn(startGameParticles, backBtn.transform.position, Quaternion.identity);
            backBtn.SetActive(false);
            StopCoroutine(CheckVideoAds());
        }
    }

    private void ShowStopButton() {
        stopButton.SetActive(true);
        stopButton.transform.localScale = Vector3.zero;
        Movement.Run(stopButton.transform, showBtnSequence);
    }

    /// <summary>
    /// The first press stops the inner ring and pops the stop button in again; the second press
    /// stops the outer ring. A press after both are stopped only plays the sound.
    /// </summary>
    public void StopButtonPressed() {
        if (innerWheelSpinning) {
            innerWheelSpinning = false;
            StopWheel(innerWheel.transform, true);
            PoolManager.Pools["MainPool"].Spawn(startGameParticles, stopButton.transform.position, Quaternion.identity);
            stopButton.transform.localScale = Vector3.zero;
            Movement.Run(stopButton.transform, showBtnSequence);
        }
        else if (outerWheelSpinning) {
            outerWheelSpinning = false;
            StopWheel(outerWheel.transform, false);
            PoolManager.Pools["MainPool"].Spawn(startGameParticles, stopButton.transform.position, Quaternion.identity);
        }
        soundC.PlaySound("button");
    }

    /// <summary>
    /// Snaps the current angle to the nearest of eight 45-degree sectors. localEulerAngles.z lies
    /// in 0 to 360, and the first case wraps around zero. For example, 100 falls in (67.5, 112.5],
    /// so it snaps to 90 with index 2; 350 snaps to 0 with index 0.
    /// </summary>
    private void StopWheel(Transform wheel, bool isInnerWheel) {
        float zRot = wheel.localEulerAngles.z;
        float finalRot = 0;
        int arrayIndex = 0;
        if (zRot > 337.5f || zRot <= 22.5f) {
            finalRot = 0;
            arrayIndex = 0;
        }
        else if (zRot > 22.5f && zRot <= 67.5f) {
            finalRot = 45;
            arrayIndex = 1;
        }
        else if (zRot > 67.5f && zRot <= 112.5f) {
            finalRot = 90;
            arrayIndex = 2;
        }
        else if (zRot > 112.5f && zRot <= 157.5f) {
            finalRot = 135;
            arrayIndex = 3;
        }
        else if (zRot > 157.5f && zRot <= 202.5f) {
            finalRot = 180;
            arrayIndex = 4;
        }
        else if (zRot > 202.5f && zRot <= 247.5f) {
            finalRot = 225;
            arrayIndex = 5;
        }
        else if (zRot > 247.5f && zRot <= 292.5f) {
            finalRot = 270;
            arrayIndex = 6;
        }
        else if (zRot > 292.5f && zRot <= 337.5f) {
            finalRot = 315;
            arrayIndex = 7;
        }
        // The inner ring picks the multiplier from numberArray, and the outer ring picks the
        // worth, scaled by the upgrade multiplier.
        if (isInnerWheel) {
            pickedMulti = numberArray[arrayIndex];
            finalInnerRotation = finalRot;
            Movement.Run(innerWheel.transform, innerRotationStopEffect);
        }
        else {
            pickedWorth = worthArray[arrayIndex] * multiplier;
            finalOuterRotation = finalRot;
            Movement.Run(outerWheel.transform, outerRotationStopEffect);
            PoolManager.Pools["MainPool"].Spawn(startGameParticles, stopButton.transform.position, Quaternion.identity);
            // Hidden here because the outer ring is always the last to stop.
            stopButton.SetActive(false);
        }
    }

    /// <summary>
    /// Called from the outer stop tween's OnDone. The label shows the payout before it flies off.
    /// For example, a multiplier of 3 and a worth of 10 at upgrade multiplier 2 give pickedWorth
    /// 20, so the label reads 60.
    /// </summary>
    private void ChangeTextMesh() {
        int worth = pickedWorth / multiplier;
        soundC.PlayBonusWheelSound(pickedMulti, worth);
        gemCountText.text = ((pickedMulti * pickedWorth)).ToString();
        Movement.Run(gemCountGO.transform, gemCollectSequence);
    }

    void CountAndGiveGems() {
        PoolManager.Pools["MainPool"].Spawn(startGameParticles, GameObject.FindGameObjectWithTag("GemCount").transform.position, Quaternion.identity);
        // The gems are paid and saved before the wheel resets.
        gameC.GemCollected(pickedMulti * pickedWorth);
        gameC.SaveVariables();
        gemCountGO.SetActive(false);
        // The 0.5-second wait lets the collect particles play before the idle buttons pop back in.
        Timing.RunCoroutine(WaitAndShowSpinButton());
        soundC.PlaySound("gemCollect");
    }
    
    IEnumerator<float> WaitAndShowSpinButton() {
        yield return Timing.WaitForSeconds(0.5f);
        ResetBonusWheel();
    }

    /// <summary>
    /// Stops the wobble and hides the ad button before the ad opens, so it cannot be pressed twice.
    /// </summary>
    public void WatchVideoAd() {
        Timing.KillCoroutines("WaitAndWobbleBonus");
        showingVideoAdBtn = false;
        videoAdBtnContainer.SetActive(false);
        ShowVideoAdForSpins();
    }

    /// <summary>
    /// Reward for a finished video ad: three spins, saved at once, with the spin button set to its
    /// available look.
    /// </summary>
    public void WatchedVideoAdForSpins() {
        remainingSpins += 3;
        remainingSpinsText.text = "SPINS: " + remainingSpins.ToString();
        CryptoPlayerPrefs.SetInt("BonusSpins", remainingSpins);
        spinBtnBG1.SetActive(true);
        spinBtnBG2.SetActive(false);
        soundC.PlaySound("upgrade");
    }

    /// <summary>
    /// Ends the wobble coroutine, which is run by tag outside this component, before the object is
    /// destroyed.
    /// </summary>
    public void BackBtnPressed() {
        if (GameController.canClickButtons) {
            soundC.PlaySound("button");
            Timing.KillCoroutines("WaitAndWobbleBonus");
            gameC.BackFromBonusWheel();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Polls while both rings are idle. Every 0.7 seconds it shows the ad button if an incentivized
    /// ad is ready, and otherwise asks for one to be fetched. The loop ends once a spin starts.
    /// </summary>
    public IEnumerator CheckVideoAds() {
        while (!innerWheelSpinning && !outerWheelSpinning) {
            yield return new WaitForSeconds(0.2f);
            if (!innerWheelSpinning && !outerWheelSpinning) {
                if (Heyzap.HZIncentivizedAd.IsAvailable()) {
                    StartCoroutine(ShowVideoAdBtn());
                }
                else {
                    Heyzap.HZIncentivizedAd.Fetch();
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// The flag keeps repeated polls from re-popping the button. After the pop-in and a one-second
    /// pause, the wobble starts under the tag that other methods use to kill it.
    /// </summary>
    IEnumerator ShowVideoAdBtn() {
        if (!showingVideoAdBtn) {
            Timing.KillCoroutines("WaitAndWobbleBonus");
            showingVideoAdBtn = true;
            videoAdBtnContainer.gameObject.SetActive(true);
            videoAdBtn.transform.localScale = Vector3.zero;
            Movement.Run(videoAdBtn.transform, showBtnSequence);
            yield return new WaitForSeconds(1f);
            Timing.RunCoroutine(WaitAndWobble(), Segment.Update, "WaitAndWobbleBonus");
        }
        yield return 0;
    }

    /// <summary>
    /// Blocks all buttons and shows the load indicator while the ad plays. Only the two result
    /// states in the listener give input back and fetch the next ad; only
    /// "incentivized_result_complete" grants spins.
    /// </summary>
    public void ShowVideoAdForSpins() {
        GameController.canClickButtons = false;
        gameC.loadIndicator.SetActive(true);
        soundC.PlaySound("button");
        Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("show"))
            {

            }
            if (adState.Equals("hide"))
            {

            }
            if (adState.Equals("click"))
            {

            }
            if (adState.Equals("failed"))
            {

            }
            if (adState.Equals("available"))
            {

            }
            if (adState.Equals("fetched_failed"))
            {

            }
            if (adState.Equals("incentivized_result_complete"))
            {
                WatchedVideoAdForSpins();
                soundC.PlaySound("purchase");
                Heyzap.HZIncentivizedAd.Fetch();
                GameController.canClickButtons = true;
                gameC.loadIndicator.SetActive(false);
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                Heyzap.HZIncentivizedAd.Fetch();
                GameController.canClickButtons = true;
                gameC.loadIndicator.SetActive(false);
            }
        };
        Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
        Heyzap.HZIncentivizedAd.Show();
    }

    /// <summary>
    /// Runs until killed by tag: two wobbles 0.4 seconds apart, then a 1.5-second pause. Any
    /// exception from starting a wobble is ignored so the loop keeps going.
    /// </summary>
    IEnumerator<float> WaitAndWobble() {
        yield return Timing.WaitForSeconds(0.5f);
        while (true) {
            try {
                Movement.Run(videoAdBtn.transform, wobbleSequence);
            }
            catch (System.Exception) {
            }
            yield return Timing.WaitForSeconds(0.4f);
            try {
                Movement.Run(videoAdBtn.transform, wobbleSequence);
            }
            catch (System.Exception) {
            }
            yield return Timing.WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Slides in each social button only if its reward has not been claimed. The saved flag is 0
    /// until the button is pressed once.
    /// </summary>
    IEnumerator ShowSocialBtns() {
        yield return new WaitForSeconds(0.1f);
        if (CryptoPlayerPrefs.GetInt("InstaSpins", 0) == 0) {
            instaBtn.SetActive(true);
            LeanTween.moveLocalX(instaBtn, 1.65f, 0.2f).setEase(LeanTweenType.easeInOutSine);
        }
        yield return new WaitForSeconds(0.1f);
        if (CryptoPlayerPrefs.GetInt("FacebookSpins", 0) == 0) {
            facebookBtn.SetActive(true);
            LeanTween.moveLocalX(facebookBtn, 1.65f, 0.2f).setEase(LeanTweenType.easeInOutSine);
        }
    }

    /// <summary>
    /// Cancels any slide in progress and parks each button back at x = -2, so the next slide starts
    /// from the same place.
    /// </summary>
    void HideSocialBtns() {
        LeanTween.cancel(instaBtn);
        instaBtn.transform.localPosition = new Vector3(-2f, instaBtn.transform.localPosition.y, instaBtn.transform.localPosition.z);
        instaBtn.SetActive(false);
        LeanTween.cancel(facebookBtn);
        facebookBtn.transform.localPosition = new Vector3(-2f, facebookBtn.transform.localPosition.y, facebookBtn.transform.localPosition.z);
        facebookBtn.SetActive(false);
    }

    /// <summary>
    /// Saves the claimed flag before rewarding, so the button does not come back on later visits.
    /// </summary>
    public void PressedInstaBtn() {
        if (GameController.canClickButtons) {
            soundC.PlaySound("button");
            CryptoPlayerPrefs.SetInt("InstaSpins", 1);
            gameC.InstagramBtn();
            instaBtn.SetActive(false);
            Timing.RunCoroutine(FollowReward());
        }
    }

    public void PressedFacebookBtn() {
        if (GameController.canClickButtons) {
            soundC.PlaySound("button");
            CryptoPlayerPrefs.SetInt("FacebookSpins", 1);
            gameC.FacebookLike();
            facebookBtn.SetActive(false);
            Timing.RunCoroutine(FollowReward());
        }
    }

    /// <summary>
    /// Five spins, given 0.3 seconds after a social button press.
    /// </summary>
    IEnumerator<float> FollowReward() {
        yield return Timing.WaitForSeconds(0.3f);
        remainingSpins += 5;
        remainingSpinsText.text = "SPINS: " + remainingSpins.ToString();
        CryptoPlayerPrefs.SetInt("BonusSpins", remainingSpins);
        spinBtnBG1.SetActive(true);
        spinBtnBG2.SetActive(false);
        soundC.PlaySound("upgrade");
	}

    /// <summary>
    /// Lights one lamp per counted round. The counter must not exceed the length of
    /// roundsForSpinLights. When the counter reaches 10, a particle effect flies to the spin count
    /// and GiveFreeSpin runs when it arrives.
    /// </summary>
    IEnumerator ShowRoundsForSpinBtns() {
        yield return new WaitForSeconds(0.05f);
        roundsSpinBtn.SetActive(true);
        LeanTween.moveLocalX(roundsSpinBtn, 1.49f, 0.2f).setEase(LeanTweenType.easeInOutSine);
        for (int i = 0; i < roundsForSpinCounter; i++) {
            roundsForSpinLights[i].SetActive(true);
        }
        yield return new WaitForSeconds(0.21f);
        if (roundsForSpinCounter == 10) {
            soundC.PlaySound("bonusWheel");
            GameObject rain = PoolManager.Pools["MainPool"].Spawn(startGameParticles2, new Vector3(-3.5f, -3.5f, -9.1f), Quaternion.identity).gameObject;
            LeanTween.move(rain, remainingSpinsText.transform.position, 1f).setOnComplete(GiveFreeSpin).setEase(LeanTweenType.easeInOutSine);
        }
    }

    /// <summary>
    /// Resets the counter in all three places it is kept (prefs, game controller and here) so it is
    /// not awarded again. It adds one spin and turns off every lamp.
    /// </summary>
    void GiveFreeSpin() {
        CryptoPlayerPrefs.SetInt("RoundsForSpinCounter", 0);
        gameC.roundsForSpinCounter = 0;
        roundsForSpinCounter = 0;
        remainingSpins += 1;
        remainingSpinsText.text = "SPINS: " + remainingSpins.ToString();
        CryptoPlayerPrefs.SetInt("BonusSpins", remainingSpins);
        spinBtnBG1.SetActive(true);
        spinBtnBG2.SetActive(false);
        soundC.PlaySound("upgrade");
        for (int i = 0; i < roundsForSpinLights.Length; i++) {
            roundsForSpinLights[i].SetActive(false);
        }
    }

    /// <summary>
    /// Turns off only the lamps that the counter lit, then parks the button off to the side like
    /// the social buttons.
    /// </summary>
    void HideRoundsForSpinBtns() {
        LeanTween.cancel(roundsSpinBtn);
        roundsSpinBtn.transform.localPosition = new Vector3(-2f, roundsSpinBtn.transform.localPosition.y, roundsSpinBtn.transform.localPosition.z);
        roundsSpinBtn.SetActive(false);
        for (int i = 0; i < roundsForSpinCounter; i++) {
            roundsForSpinLights[i].SetActive(false);
        }
    }
}
