/*
 * Runs the block-crushing round loop and the menus around it from one MonoBehaviour. Awake builds
 * the tweens the class reuses, loads saved progress from CryptoPlayerPrefs and hands shared
 * effects to the helper bases; Start creates the five block piles and shows the main menu. During
 * play, BuildBlocks spawns waves into the piles and LateUpdate turns touches into block hits, gem
 * pickups and upgrade presses. RemoveBlock and CheckBlockCount keep the piles and score in step,
 * and reaching pile capacity starts GameOverCoroutine, which leads to ShowGameOverScreen: scores,
 * weight-level progress, saving, ads and the video-ad button, until GameOver resets the round. A
 * tutorial path reuses the same pile code under the static showTutorial flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MovementEffects;
using PathologicalGames;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using System;


public class GameController : MonoBehaviour {

    //Level things
    private ObscuredInt level = 1;
    /// <summary>
    /// Damage passed to Block.GotHit per tap: 1 normally, 10 while the tap power boost started by
    /// IncreaseTapCounter is active.
    /// </summary>
    private ObscuredInt clickPower = 1;
    /// <summary>
    /// Blocks crushed plus clear bonuses this round; ScoreUp leaves it unchanged during the
    /// tutorial.
    /// </summary>
    private ObscuredInt score = 0;
    private ObscuredInt bestScore = 0;
    /// <summary>
    /// Total value spread over the blocks of the next wave (see BuildLevelBlocks). It is a double,
    /// cast to int wherever it indexes or counts, and it is 1 when Start and ResetGame pick the
    /// skybox color from it.
    /// </summary>
    private double currentLevel = 1;
    /// <summary>
    /// Both prices are passed unchanged to every helper base in SetUp; this class does not read
    /// them itself.
    /// </summary>
    public int startUpgradePrice;
    public int defaultUpgradePrice;
    /// <summary>
    /// Index into bgColors that colorChangeEffect reads when it starts, so it must be set before
    /// Movement.Run; 1 is the menu color.
    /// </summary>
    private int colorchangeChecker = 1;

    private SoundController soundC;
    private MainMenu menuC;

    private List<GameObject> blockList1;
    private List<GameObject> blockList2;
    private List<GameObject> blockList3;
    private List<GameObject> blockList4;
    private List<GameObject> blockList5;
    /// <summary>
    /// The five piles by index: 0 is the center pile, 1 and 2 sit at x +2.45 and −2.45 nearer the
    /// camera (z −1), 3 and 4 at the same x farther back (z +1). Within a pile, index 0 is the
    /// bottom block. The lists are created in Start, not Awake.
    /// </summary>
    private List<List<GameObject>> blockListContainer;

    public GameObject block;
    public Color[] colors;

    private Ray ray;
    private RaycastHit hit;
    private bool doRayCast;

    public GameObject gemPrefab;
    /// <summary>
    /// Persistent level that sets pile capacity: a round ends once the piles hold weightLevel + 7
    /// blocks, and the result screen shows MAX from a capacity of 20.
    /// </summary>
    private ObscuredInt weightLevel = 0;
    /// <summary>
    /// Lifetime round count, saved, sent to analytics and checked against the rounds achievements.
    /// </summary>
    private ObscuredInt roundsPlayed = 0;
    /// <summary>
    /// Static gem total; GemCollected adds to it and SaveVariables or AddGems write it out.
    /// </summary>
    public static ObscuredInt gemCount = 0;
    public TextMeshPro gemCountText;

    private int randomPile;
    private Vector3 spawnPos;
    private float spawnRateTime;

    public TextMeshPro scoreText;
    public TextMeshPro clearBonusText;
    /// <summary>
    /// Waves built since the last background color change; BuildBlocks resets it after 10.
    /// </summary>
    private int blockCounter;
    /// <summary>
    /// Number of times the piles were emptied this round. Each clear gives skipCounter × 3 points
    /// and raises currentLevel by skipCounter, so bonuses grow 3, 6, 9 and so on.
    /// </summary>
    private int skipCounter;
    public Material skyBoxMat;
    public Color[] bgColors;
    public Color[] bonusGameColor;
    /// <summary>
    /// Tweens of the skybox "_Color2" value over one second: the normal color, the bonus-wheel tint
    /// and the offline-screen tint.
    /// </summary>
    private Effect<Material, Color> colorChangeEffect;
    private Effect<Material, Color> bonusColorChangeEffect;
    private Effect<Material, Color> offlineColorChangeEffect;

    /// <summary>
    /// Score banked toward the next weight level; compared with weightLevelArray[weightLevel] in
    /// ShowGameOverScreen and reset to 0 on a level-up.
    /// </summary>
    private int weightLevelProgress;
    /// <summary>
    /// Score needed for each weight level; indexes past the end fall back to the last entry.
    /// </summary>
    public float[] weightLevelArray;
    public Transform weightIndicator;
    /// <summary>
    /// x position that moveWeightIndicatorEffect slides to. It is read when the effect starts, so
    /// ShowGameOverScreen sets it before running the effect.
    /// </summary>
    private float weightIndicatorTarget;
    public TextMeshPro GOweightLevelLeft;
    public TextMeshPro GOweightLevelRight;
    public GameObject weightParticles;
    /// <summary>
    /// Set on a weight level-up and consumed once by CheckSpawnWeightLevelParticles when the
    /// indicator finishes moving.
    /// </summary>
    private bool showWeightLevelParticles;

    /// <summary>
    /// Each helper base receives the shared button tweens and prices in SetUp, is told about new
    /// games and gem gains, and is asked to hide upgrade buttons.
    /// </summary>
    public HelperBase[] helperBases;

    public GameObject helperGO;
    public GameObject helper2GO;
    public GameObject rocketGO;
    public GameObject rocket2GO;
    public GameObject laserGO;

    private Effect<Transform, float> clearBonusShowEffect;
    private Sequence<Transform, float> moveWeightIndicatorSequence;
    private Effect<Transform, float> moveWeightIndicatorEffect;
    private Effect<Transform, float> upgradeBtnShowEffect;
    private Effect<Transform, float> baseShowEffect;
    private Sequence<Transform, float> wobbleSequence;
    private Effect<Transform, float> wobbleEffect1;
    private Effect<Transform, float> wobbleEffect2;

    private Effect<Transform, float> scaleIndicatorEffect;
    private Sequence<Transform, float> scaleIndicatorSequence;
    private Effect<Transform, float> moveUpgradeTextEffect1;
    private Effect<Transform, float> moveUpgradeTextEffect2;


    private Effect<Transform, float> camMoveEffect;
    private Effect<Transform, float> camMoveEffect2;
    private Effect<Transform, float> camMoveEffect3;
    private Sequence<Transform, float> camMoveSequence;
    private Sequence<Transform, float> camMoveSequence2;
    private Effect<Transform, float> camDropEffect1;
    private Effect<Transform, float> camDropEffect2;
    private Sequence<Transform, float> camDropSequence;
    private Effect<Transform, Vector3> damageIndicatorEffect;
    private Effect<Color, Color> damageIndicatorColorEffect;

    public Transform scaleIndicator;
    /// <summary>
    /// Local y of the tap-power gauge: −0.75 when empty, 3.7 when full after 75 taps.
    /// </summary>
    private float scaleIndicatorTarget;
    /// <summary>
    /// True while the game-over countdown runs. The camera drop sequences continue only while it
    /// holds, and CheckBlockCount clears it to cancel the countdown.
    /// </summary>
    private bool camIsMovingDown;

    public GameObject damageIndicator;

    /// <summary>
    /// False only during a round or the tutorial. LateUpdate ignores touches while it is true, and
    /// OnApplicationFocus tracks offline time only while it is true.
    /// </summary>
    public static bool gameOver = true;
    /// <summary>
    /// Static gate for menu buttons; WatchVideoAd sets it false while an ad loads.
    /// </summary>
    public static bool canClickButtons = true;
    public GameObject gameOverScreen;
    public TextMeshPro gameOverScoreText;
    public TextMeshPro gameOverBestText;
    public TextMeshPro percentageText;
    public TextMeshPro percentageText2;
    public GameObject[] weightIcons;
    public SpriteRenderer weightIcon;
    /// <summary>
    /// Rounds and best score since the last analytics report. They are persisted so
    /// SendLastSessionData can report them on the next launch.
    /// </summary>
    private int sessionRoundsPlayed = 0;
    private int sessionBestScore = 0;

    public GameObject bonusWheelGO;
    public GameObject offlineScreenGO;
    public GameObject offlinePopupGO;
    public bool showingOfflinePopup = false;

    /// <summary>
    /// Game overs counted to alternate between fetching and showing the promo square; see
    /// ShowGameOverScreen.
    /// </summary>
    private int ketchappSquareCounter;
    private AdScript adController;
    private bool showingPopup;


    //Tutorials
    public static bool showTutorial = false;
    public GameObject tutorialFinger;
    public GameObject tutorialWeightArrow;
    /// <summary>
    /// Blocks crushed in the tutorial. The first five drop two gems each, and the fifth switches
    /// the finger to gem collecting.
    /// </summary>
    private int tutorialBlocksCrushed = 0;
    public GameObject endTutorialBtn;
    public GameObject tutorialBlockCollider;

    public GameObject newHighScoreText;

    //Rate Popup
    private bool showRatePopup = true;
    /// <summary>
    /// showRatePopup is stored as ShowPopup and turns off for good once the player answers;
    /// showingRatePopup is true only while the popup is up, and it holds back the promo square.
    /// </summary>
    public bool showingRatePopup = false;
    private GameObject ratePopupGO;
    public GameObject ratePopup;

    public Transform squareReference;
    /// <summary>
    /// Screenshot taken at the end of the game-over countdown and reused by the share button.
    /// </summary>
    private Texture2D tmp2D;


    //Video Ad button
    public GameObject videoAdBtn;
    public GameObject videoAdBtnContainer;
    /// <summary>
    /// Keeps ShowVideoAdBtn from showing the button twice while CheckVideoAds keeps polling.
    /// </summary>
    private bool showingVideoAdBtn;
    /// <summary>
    /// Gems granted by AddIncentivizedGems; recomputed each time the button is shown, never below
    /// 30.
    /// </summary>
    private int videoAdBtnWorth = 30;
    public TextMeshPro videoAdBtnText;
    private Sequence<Transform, float> showBtnSequence;
    private Effect<Transform, float> showBtnEffect;
    private Sequence<Transform, float> wobbleSequenceVideoAd;
    private Effect<Transform, float> wobbleEffect1VideoAd;
    private Effect<Transform, float> wobbleEffect2VideoAd;
    public GameObject loadIndicator;

    public GameObject weightExklamationGO;
    public GameObject tapParticles;
    /// <summary>
    /// Block taps toward the power boost. It resets at 75 and does not rise while clickPower is 10.
    /// </summary>
    private int tapCounter;
    public ParticleSystem powerModeParticles;
    public Material skyBoxMat2;
    public Transform weightExklSpawnPosT;
    public ParticleSystem scaleIndicatorParticles;
    /// <summary>
    /// Sum of the three BasePower levels read in Awake; it chooses the ad path and the promo-square
    /// cadence after a game over.
    /// </summary>
    public int combinedUpgradeLevel;

    /// <summary>
    /// Rounds counted toward a bonus spin; SaveVariables stores at most 10.
    /// </summary>
    public ObscuredInt roundsForSpinCounter = 0;

    private void Awake()
    {
        // Recommended: Activate the Play Games platform for Social.Active
        PlayGamesPlatform.Activate();
        // Signs in to Play Games at launch. The callback ignores the result, and the leaderboard
        // and achievement buttons retry sign-in if it failed.
        Social.localUser.Authenticate(ProcessAuthentication);

        combinedUpgradeLevel = CryptoPlayerPrefs.GetInt("BasePower1", 0) + CryptoPlayerPrefs.GetInt("BasePower2", 0) + CryptoPlayerPrefs.GetInt("BasePower3", 0);

        // The sound and menu controllers are found by tag, so both tagged objects must exist when
        // this Awake runs.
        soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
        menuC = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<MainMenu>();
        adController = GetComponent<AdScript>();

        Application.targetFrameRate = 60;

        // Slides the weight indicator along x to weightIndicatorTarget. On completion
        // CheckSpawnWeightLevelParticles stops the count sound and plays the level-up feedback.
        moveWeightIndicatorEffect = new Effect<Transform, float>
        {

            Duration = 0.32f,

            RetrieveStart = (tform, last) => tform.localPosition.x,

            RetrieveEnd = (tform) => (weightIndicatorTarget),

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(val, tform.localPosition.y, tform.localPosition.z);
            },

            OnDone = (tform) =>
            {
                CheckSpawnWeightLevelParticles();
            }
        };
        moveWeightIndicatorEffect.CalculatePercentDone = Extensions.Easing.Pow2Out;

        // The sequence wraps a single effect so it can run with a ContinueIf check tied to this
        // component.
        moveWeightIndicatorSequence = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
           {
                moveWeightIndicatorEffect
              },
            Reference = this.transform,
            ContinueIf = (me) => (me != null)
        };

        // Two 0.3s slides of an upgrade text to x −1.05 and −0.34; this class only hands them to
        // the helper bases.
        moveUpgradeTextEffect1 = new Effect<Transform, float>
        {

            Duration = 0.3f,

            RetrieveStart = (tform, last) => tform.localPosition.x,

            RetrieveEnd = (tform) => (-1.05f),

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(val, tform.localPosition.y, tform.localPosition.z);
            }
        };
        moveUpgradeTextEffect1.CalculatePercentDone = Extensions.Easing.Pow4Out;


        moveUpgradeTextEffect2 = new Effect<Transform, float>
        {

            Duration = 0.3f,

            RetrieveStart = (tform, last) => tform.localPosition.x,

            RetrieveEnd = (tform) => (-0.34f),

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(val, tform.localPosition.y, tform.localPosition.z);
            }

        };
        moveUpgradeTextEffect2.CalculatePercentDone = Extensions.Easing.Pow4Out;



        // Color tween from the skybox's current _Color2 to bgColors[colorchangeChecker].
        // RetrieveEnd is evaluated when the tween runs, so the index set just before Movement.Run
        // is the one used.
        colorChangeEffect = new Effect<Material, Color>
        {

            Duration = 1f,

            RetrieveStart = (mat, last) => skyBoxMat.GetColor("_Color2"),

            RetrieveEnd = (mat) => bgColors[colorchangeChecker],

            OnUpdate = (mat, val) =>
            {
                mat.SetColor("_Color2", val);
            }

        };

        // Same tween toward bonusGameColor[0] for the bonus wheel; the offline one below uses
        // bonusGameColor[1].
        bonusColorChangeEffect = new Effect<Material, Color>
        {

            Duration = 1f,

            RetrieveStart = (mat, last) => skyBoxMat.GetColor("_Color2"),

            RetrieveEnd = (mat) => bonusGameColor[0],

            OnUpdate = (mat, val) =>
            {
                mat.SetColor("_Color2", val);
            }

        };

        offlineColorChangeEffect = new Effect<Material, Color>
        {

            Duration = 1f,

            RetrieveStart = (mat, last) => skyBoxMat.GetColor("_Color2"),

            RetrieveEnd = (mat) => bonusGameColor[1],

            OnUpdate = (mat, val) =>
            {
                mat.SetColor("_Color2", val);
            }

        };


        // Pops a target from scale 0 to 1 in 0.23s; shared with the helpers and the end-tutorial
        // button.
        upgradeBtnShowEffect = new Effect<Transform, float>
        {

            Duration = 0.23f,

            RetrieveStart = (tform, last) => 0,
            RetrieveEnd = (tform) => (1),

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }
        };
        upgradeBtnShowEffect.CalculatePercentDone = Extensions.Easing.Pow3Out;


        // Bounces the clear-bonus text from half to full size, then hides it through
        // DisableClearBonusText.
        clearBonusShowEffect = new Effect<Transform, float>
        {

            Duration = 0.55f,

            RetrieveStart = (tform, last) => 0.5f,
            RetrieveEnd = (tform) => (1),

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            },

            OnDone = (tform) =>
			{
				DisableClearBonusText();
			}
        };
        clearBonusShowEffect.CalculatePercentDone = Extensions.Easing.BounceOut;



        baseShowEffect = new Effect<Transform, float>
        {

            Duration = 0.4f,

            RetrieveStart = (tform, last) => 0.5f,
            RetrieveEnd = (tform) => (1),

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }

        };
        baseShowEffect.CalculatePercentDone = Extensions.Easing.BounceOut;

        // wobbleEffect1 and wobbleEffect2 scale 1 → 1.1 → 1 in 0.2s total; wobbleSequence chains
        // them for the helpers.
        wobbleEffect1 = new Effect<Transform, float>
        {

            Duration = 0.1f,

            RetrieveStart = (tform, last) => 1,

            RetrieveEnd = (tform) => (1.1f),

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }
        };
        wobbleEffect1.CalculatePercentDone = Extensions.Easing.SineOut;

        wobbleEffect2 = new Effect<Transform, float>
        {

            Duration = 0.1f,

            RetrieveStart = (tform, last) => 1.1f,

            RetrieveEnd = (tform) => 1,

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }
        };
        wobbleEffect2.CalculatePercentDone = Extensions.Easing.SineIn;

        wobbleSequence = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
           {
                wobbleEffect1,
                wobbleEffect2
              },
            Reference = this.transform,
            ContinueIf = (me) => (me != null)
        };



        camMoveEffect = new Effect<Transform, float>
        {

            Duration = 3f,

            RetrieveStart = (tform, last) => tform.localPosition.y,

            RetrieveEnd = (tform) => (0),

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(tform.localPosition.x, val, tform.localPosition.z);
            }

        };



        // Returns the camera to its play height of −1.25 over one second when a countdown is
        // cancelled.
        camMoveEffect2 = new Effect<Transform, float>
        {

            Duration = 1f,

            RetrieveStart = (tform, last) => tform.localPosition.y,

            RetrieveEnd = (tform) => (-1.25f),

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(tform.localPosition.x, val, tform.localPosition.z);
            }

        };
        camMoveEffect2.CalculatePercentDone = Extensions.Easing.Pow3Out;



        // Raises the camera 20 units from wherever it is when the effect starts, to leave the play
        // field after game over.
        camMoveEffect3 = new Effect<Transform, float>
        {

            Duration = 0.5f,

            RetrieveStart = (tform, last) => tform.localPosition.y,

            RetrieveEnd = (tform) => (tform.localPosition.y + 20),

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(tform.localPosition.x, val, tform.localPosition.z);
            }

        };
        camMoveEffect3.CalculatePercentDone = Extensions.Easing.SineIn;


        // Camera jolt: up from −1.25 to −1 in 0.03s, then back in 0.1s. Both halves start from
        // fixed values, not from the current position.
        camDropEffect1 = new Effect<Transform, float>
        {
            Duration = 0.03f,

            RetrieveStart = (tform, last) => -1.25f,

            RetrieveEnd = (tform) => -1,

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(tform.localPosition.x, val, tform.localPosition.z);
            }

        };
        camDropEffect1.CalculatePercentDone = Extensions.Easing.SineOut;

        camDropEffect2 = new Effect<Transform, float>
        {
            Duration = 0.1f,

            RetrieveStart = (tform, last) => -1f,

            RetrieveEnd = (tform) => -1.25f,

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(tform.localPosition.x, val, tform.localPosition.z);
            }

        };
        camDropEffect2.CalculatePercentDone = Extensions.Easing.SineIn;


        // The drop and lift sequences stop as soon as camIsMovingDown turns false, so a cancelled
        // countdown stops moving the camera.
        camDropSequence = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
            {
                camDropEffect1,
                camDropEffect2
            },
            Reference = this.transform,
            ContinueIf = (me) => (camIsMovingDown == true)
        };

        camMoveSequence2 = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
            {
                camMoveEffect3
            },
            Reference = this.transform,
            ContinueIf = (me) => (camIsMovingDown == true)
        };

        camMoveSequence = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
            {
                camMoveEffect
            },
            Reference = this.transform,
            ContinueIf = (me) => (camIsMovingDown == true)
        };



        // Lowers the tap-power gauge to scaleIndicatorTarget over 4.9s after the boost is
        // triggered.
        scaleIndicatorEffect = new Effect<Transform, float>
        {

            Duration = 4.9f,

            RetrieveStart = (tform, last) => tform.localPosition.y,

            RetrieveEnd = (tform) => (scaleIndicatorTarget),

            OnUpdate = (tform, val) =>
            {
                tform.localPosition = new Vector3(tform.localPosition.x, val, tform.localPosition.z);
            }
        };

        scaleIndicatorSequence = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
           {
                scaleIndicatorEffect
              },
            Reference = this.transform,
            ContinueIf = (me) => (me != null)
        };



        // Floating damage number: rises a random 1.5–2 units in 0.6s, then returns itself to
        // MainPool.
        damageIndicatorEffect = new Effect<Transform, Vector3>
        {

            Duration = 0.6f,

            RetrieveStart = (tform, last) => tform.position,

            RetrieveEnd = (tform) => (tform.position + new Vector3(0f, UnityEngine.Random.Range(1.5f, 2f), 0f)),

            OnUpdate = (tform, val) =>
            {
                tform.position = val;
            },

            OnDone = (tform) =>
            {
                PoolManager.Pools["MainPool"].Despawn(tform);
            }

        };
        damageIndicatorEffect.CalculatePercentDone = Extensions.Easing.Pow4Out;

        damageIndicatorColorEffect = new Effect<Color, Color>
        {

            Duration = 0.35f,

            RetrieveStart = (tform, last) => tform,

            RetrieveEnd = (tform) => new Color(tform.r, tform.g, tform.b, 0f),

            OnUpdate = (tform, val) =>
            {
                tform = val;
            }

        };


        // Pop-in for the video-ad button, followed by its own wobble pair, kept apart from the
        // pair given to the helpers.
        showBtnEffect = new Effect<Transform, float>
        {

            Duration = 0.2f,

            RetrieveStart = (tform, last) => 0,
            RetrieveEnd = (tform) => (1),

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }
        };
        showBtnEffect.CalculatePercentDone = Extensions.Easing.Pow3Out;

        showBtnSequence = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
           {
                showBtnEffect
              },
            Reference = this.transform,
            ContinueIf = (me) => (me != null)
        };


        wobbleEffect1VideoAd = new Effect<Transform, float>
        {

            Duration = 0.1f,

            RetrieveStart = (tform, last) => 1,

            RetrieveEnd = (tform) => (1.1f),

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }
        };
        wobbleEffect1VideoAd.CalculatePercentDone = Extensions.Easing.SineOut;

        wobbleEffect2VideoAd = new Effect<Transform, float>
        {

            Duration = 0.1f,

            RetrieveStart = (tform, last) => 1.1f,

            RetrieveEnd = (tform) => 1,

            OnUpdate = (tform, val) =>
            {
                tform.localScale = new Vector3(val, val, 1f);
            }
        };
        wobbleEffect2VideoAd.CalculatePercentDone = Extensions.Easing.SineIn;

        wobbleSequenceVideoAd = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[]
           {
                wobbleEffect1VideoAd,
                wobbleEffect2VideoAd
              },
            Reference = this.transform,
            ContinueIf = (me) => (me != null)
        };

        
        // Calling SaveVariables right after loading writes every key back, creating missing ones
        // with their defaults and capping RoundsForSpinCounter at 10.
        LoadVariables();
        SaveVariables();

        // Helpers get the shared tweens here, after all the effects above exist.
        for (int i = 0; i < helperBases.Length; i++)
        {
            helperBases[i].SetUp(upgradeBtnShowEffect, baseShowEffect, wobbleSequence, wobbleEffect1, wobbleEffect2, moveUpgradeTextEffect1, moveUpgradeTextEffect2, startUpgradePrice, defaultUpgradePrice);
        }
    }

  
    void Start() {

        Timing.RunCoroutine(FirstCoroutine());

        // currentLevel is 1 here, so the skybox starts on bgColors[1], the same color the menus
        // return to.
        skyBoxMat.SetColor("_Color2", bgColors[(int)currentLevel]);

        // Piles are built in Start, so no other object may use blockListContainer from its own
        // Awake.
        blockList1 = new List<GameObject>();
        blockList2 = new List<GameObject>();
        blockList3 = new List<GameObject>();
        blockList4 = new List<GameObject>();
        blockList5 = new List<GameObject>();
        blockListContainer = new List<List<GameObject>>();
        blockListContainer.Add(blockList1);
        blockListContainer.Add(blockList2);
        blockListContainer.Add(blockList3);
        blockListContainer.Add(blockList4);
        blockListContainer.Add(blockList5);
        colorchangeChecker = 1;

        StartCoroutine(menuC.ShowMainMenu());
        // Sends the session stats loaded from the previous launch, then zeroes them.
        SendLastSessionData();
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {

        }
        else
        {
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // Offline time is tracked only on the menus; during a round the stored timestamp is left
        // alone.
        if (gameOver == true)
        {

            // CheckOfflineGems treats this value as milliseconds; 0 means no usable time was
            // obtained.
            double tmpDouble = InternetTime.NtpTime();
            if (focus == true)
            {
                // The gap is measured on regaining focus, before the timestamp is overwritten
                // below; in the reverse order the gap would always be zero.
                CheckOfflineGems(tmpDouble);
            }

            // The time is saved on both focus loss and gain, so the next gap runs from the most
            // recent change.
            CryptoPlayerPrefs.SetString("LastTimeString", tmpDouble.ToString());
        }

    }

    private void CheckOfflineGems(double tmpDouble)
    {
        // Skipped when the time lookup returned 0 or the tutorial is on.
        if (tmpDouble != 0 && showTutorial == false)
        {
            double lastTime = System.Convert.ToDouble(CryptoPlayerPrefs.GetString("LastTimeString", "0"));

            if (lastTime != 0)
            {


                // Milliseconds to whole minutes, truncated: 150,000 ms gives 2.
                int timeDiff = (int)(((tmpDouble - lastTime) / 1000d) / 60d);

                // Absences over six hours are capped at 360 minutes and add three bonus spins.
                if (timeDiff > 360)
                {
                    timeDiff = 360;

                    CryptoPlayerPrefs.SetInt("BonusSpins", CryptoPlayerPrefs.GetInt("BonusSpins", 0) + 3);
                }

                // Gems need a non-zero OfflineMulti, at least two minutes away, and no popup
                // already shown.
                if (CryptoPlayerPrefs.GetInt("OfflineMulti", 0) != 0 && timeDiff >= 2 && showingOfflinePopup == false)
                {
                    showingOfflinePopup = true;

                    // Half a gem per minute, truncated: 7 minutes give 3, and the 360-minute cap
                    // gives 180.
                    int gems = (int)(timeDiff * 0.5f);

                    // Placed 1.25 above the camera, so it appears in view wherever the camera
                    // sits.
                    GameObject tmp = Instantiate(offlinePopupGO, new Vector3(0f, Camera.main.transform.position.y + 1.25f, -9.36f), Quaternion.identity);

                    tmp.GetComponent<OfflinePopup>().StartCounting(gems);
                }
            }
        }
    }

    private IEnumerator<float> FirstCoroutine()
    {
        yield return Timing.WaitForSeconds(1f);
    }

    private void SendLastSessionData()
    {
        // Nothing is sent for a launch with no rounds. After sending, the session counters are
        // cleared both in memory and in storage.
        if (sessionRoundsPlayed != 0)
        {
            Dictionary<string, object> tmp = new Dictionary<string, object>();
            tmp.Add("sessionRoundsPlayed", sessionRoundsPlayed);
            tmp.Add("roundsPlayed", roundsPlayed);
            tmp.Add("sessionBestScore", sessionBestScore);
            tmp.Add("bestScore", bestScore);
            tmp.Add("BasePower1", CryptoPlayerPrefs.GetInt("BasePower1", 0));
            tmp.Add("BasePower2", CryptoPlayerPrefs.GetInt("BasePower2", 0));
            tmp.Add("BasePower3", CryptoPlayerPrefs.GetInt("BasePower3", 0));

            UnityEngine.Analytics.Analytics.CustomEvent("lastSession", tmp);

            sessionRoundsPlayed = 0;
            CryptoPlayerPrefs.SetInt("SessionRounds", 0);
            sessionBestScore = 0;
            CryptoPlayerPrefs.SetInt("SessionBest", 0);
        }
    }

    void LateUpdate(){

        if (gameOver == false)
        {

            // Every touch is handled, so several fingers can hit blocks in the same frame.
            for (int i = 0; i < Input.touchCount; ++i)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    // Construct a ray from the current touch coordinates

                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                    // Only a hit within 100 units counts, and the tag of the hit object decides
                    // the action.
                    if (Physics.Raycast(ray, out hit, 100f))
                    {


                        if (hit.transform.tag == "Block")
                        {

                            // Tap particles are placed at the touch point, one unit in front of
                            // the camera.
                            PathologicalGames.PoolManager.Pools["MainPool"].Spawn(tapParticles.transform, Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y, 1f)), Quaternion.identity);

                            // The counter rises before GotHit, so the tap that reaches 75 already
                            // hits with power 10.
                            IncreaseTapCounter();


                            hit.transform.GetComponent<Block>().GotHit(clickPower);
                            soundC.PlaySound("hit");
                            if (clickPower == 10)
                            {
                                soundC.PlaySound("powerHit");
                            }

                        }else if (hit.transform.tag == "Gem")
                        {
                            HitGem(hit.transform);
                        }else if (hit.transform.tag == "UpgradeBtn")
                        {
                            hit.transform.GetComponent<UpgradeButton>().Action();
                        }

                    }
                }
                // Dragging only collects gems; blocks and buttons react only to a new touch.
                if (Input.GetTouch(i).phase == TouchPhase.Moved)
                {
                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);

                    if (Physics.Raycast(ray, out hit, 100f))
                    {
                        if (hit.transform.tag == "Gem")
                        {
                            HitGem(hit.transform);
                        }
                    }
                }
            }
        }
        
    }

    private void IncreaseTapCounter()
    {
        if (clickPower != 10)
        {

            tapCounter++;

            // Gauge height grows linearly with taps and is set directly, not tweened: 30 taps give
            // −0.75 + 4.45 × 0.4 = 1.03.
            scaleIndicatorTarget = -0.75f + (4.45f * (tapCounter / 75f));

            scaleIndicator.localPosition = new Vector3(scaleIndicator.localPosition.x, scaleIndicatorTarget, scaleIndicator.localPosition.z);

        }

        // At 75 taps, power becomes 10 for five seconds and the gauge slides back to −0.75.
        // tapCounter stays 0 during the boost because the branch above is skipped.
        if (tapCounter >= 75)
        {

            soundC.PlaySound("activatePower");

            clickPower = 10;
            tapCounter = 0;
            Timing.RunCoroutine(TapPowerBoostCoroutine());

            scaleIndicatorTarget = -0.75f;
            Movement.Run(scaleIndicator, scaleIndicatorSequence);

        }
    }

    private IEnumerator<float> TapPowerBoostCoroutine()
    {
        // The boost swaps in the second skybox and starts both particle systems; after five
        // seconds power returns to 1. If the round ends mid-boost, GameOverCoroutine restores the
        // skybox itself.
        RenderSettings.skybox = skyBoxMat2;
        powerModeParticles.Play();
        scaleIndicatorParticles.Play();

        yield return Timing.WaitForSeconds(5f);

        clickPower = 1;

        soundC.PlaySound("deactivatePower");
        RenderSettings.skybox = skyBoxMat;
        powerModeParticles.Stop();
        scaleIndicatorParticles.Stop();

    }

    private void LoadVariables()
    {
        sessionRoundsPlayed = CryptoPlayerPrefs.GetInt("SessionRounds", 0);
        sessionBestScore = CryptoPlayerPrefs.GetInt("SessionBest", 0);
        roundsPlayed = CryptoPlayerPrefs.GetInt("RoundsPlayed", 0);
        gemCount = CryptoPlayerPrefs.GetInt("GemCount", 0);
        gemCountText.text = (gemCount.ToString() + " x");
        bestScore = CryptoPlayerPrefs.GetInt("BestScore", 0);

        weightLevel = CryptoPlayerPrefs.GetInt("WeightLevel", 0);
        weightLevelProgress = CryptoPlayerPrefs.GetInt("WeightLevelProgress", 0);

        roundsForSpinCounter = CryptoPlayerPrefs.GetInt("RoundsForSpinCounter", 0);

        // ShowTutorial stays 0 until EndTutorial stores 1, so a fresh install starts in the
        // tutorial.
        if(CryptoPlayerPrefs.GetInt("ShowTutorial", 0) == 0)
        {
            showTutorial = true;
        }else
        {
            showTutorial = false;
        }


        // ShowPopup defaults to 1, so the rate popup stays allowed until the player answers it.
        if (CryptoPlayerPrefs.GetInt("ShowPopup", 1) == 1)
        {
            showRatePopup = true;
        }else
        {
            showRatePopup = false;
        }
    }

    private IEnumerator<float> TutorialCoroutine()
    {


        while(true)
        {
            yield return Timing.WaitForSeconds(0.5f);
            Debug.Log("test");
        }

        
    }

    public void SaveVariables()
    {
        CryptoPlayerPrefs.SetInt("GemCount", gemCount);
        CryptoPlayerPrefs.SetInt("BestScore", bestScore);
        CryptoPlayerPrefs.SetInt("WeightLevelProgress", weightLevelProgress);

        CryptoPlayerPrefs.SetInt("WeightLevel", weightLevel);
        CryptoPlayerPrefs.SetInt("SessionRounds", sessionRoundsPlayed);
        CryptoPlayerPrefs.SetInt("SessionBest", sessionBestScore);
        CryptoPlayerPrefs.SetInt("RoundsPlayed", roundsPlayed);
        // The spin counter is stored capped at 10, while the in-memory value can keep counting
        // past it.
        if (roundsForSpinCounter < 10)
        {
            CryptoPlayerPrefs.SetInt("RoundsForSpinCounter", roundsForSpinCounter);
        }else
        {
            CryptoPlayerPrefs.SetInt("RoundsForSpinCounter", 10);
        }

    }

    /// <summary>
    /// Returns to the menu state: power, tap gauge, round counters, score, piles, active pooled
    /// objects, camera position and the result screen.
    /// </summary>
    private void ResetGame()
    {
        clickPower = 1;
        tapCounter = 0;
        camIsMovingDown = false;

        blockCounter = 0;
        skipCounter = 0;
        score = 0;
        scoreText.text = score.ToString();
        // Resetting currentLevel to 1 also restores the first skybox color.
        currentLevel = 1;
        skyBoxMat.SetColor("_Color2", bgColors[(int)currentLevel]);

        // The lists are only cleared here; the block objects are despawned from the pool below.
        blockList1.Clear();
        blockList2.Clear();
        blockList3.Clear();
        blockList4.Clear();
        blockList5.Clear();

        colorchangeChecker = 1;

        // Every child of MainPool that is still active is despawned, leaving nothing from the
        // round in the scene.
        for (int i = 0; i < PoolManager.Pools["MainPool"].transform.childCount; i++)
        {
            if (PoolManager.Pools["MainPool"].transform.GetChild(i).gameObject.activeInHierarchy == true)
            {
                PoolManager.Pools["MainPool"].Despawn(PoolManager.Pools["MainPool"].transform.GetChild(i));
            }
        }
        gameOverScreen.SetActive(false);
        // The camera jumps straight back to its play position, undoing the post-game lift.
        Camera.main.transform.position = new Vector3(0, -1.25f, -10f);

        StartCoroutine(menuC.ShowMainMenu());

    }

    public void SetUpHelpers()
    {
        for (int i = 0; i < helperBases.Length; i++)
        {
            helperBases[i].SetUp(upgradeBtnShowEffect, baseShowEffect, wobbleSequence, wobbleEffect1, wobbleEffect2, moveUpgradeTextEffect1, moveUpgradeTextEffect2, startUpgradePrice, defaultUpgradePrice);
        }
    }

    public void SetUpGemCount()
    {
        gemCount = CryptoPlayerPrefs.GetInt("GemCount", 0);
        gemCountText.text = (gemCount.ToString() + " x");
    }

    public void StartNewGame()
    {

        // The tutorial starts with zero gems in memory, and the helpers re-check their buttons and
        // are set up again.
        if (showTutorial == true)
        {
            gemCount = 0;
            gemCountText.text = (gemCount.ToString() + " x");

            CheckAllHelpers();

            for (int i = 0; i < helperBases.Length; i++)
            {
                helperBases[i].SetUp(upgradeBtnShowEffect, baseShowEffect, wobbleSequence, wobbleEffect1, wobbleEffect2, moveUpgradeTextEffect1, moveUpgradeTextEffect2, startUpgradePrice, defaultUpgradePrice);
            }
        }

        scaleIndicator.localPosition = new Vector3(scaleIndicator.localPosition.x, -0.75f, scaleIndicator.localPosition.z);

        // Any promo square is removed, expensive ad-SDK work is paused, and the banner is shown
        // for the round.
        KetchappPromo.RemoveKetchappSquare();

        Heyzap.HeyzapAds.PauseExpensiveWork();
        adController.ShowBanner(true);

        menuC.HideStartGameCollider(true);

        // Counters rise when the round starts, so tutorial rounds count as well.
        roundsPlayed++;
        sessionRoundsPlayed++;
        roundsForSpinCounter++;

        // Initial gap between waves; BuildBlocks shortens it once currentLevel passes 10.
        spawnRateTime = 1.2f;

        soundC.PlaySound("button");
        soundC.PlaySound("startGame");

        // The tutorial builds a single wave and waits for taps. A normal round starts the tagged
        // wave coroutine, which CheckBlockCount restarts and the game over kills.
        if (showTutorial == true)
        {
            BuildLevelBlocks();
            scoreText.text = ("TUTORIAL");
            CheckAndShowRotatingTutorialFinger();
        }
        else
        {
            adController.gameCounter++;
            Timing.RunCoroutine(BuildBlocks(), "BuildBlocksCoroutine");

            menuC.ToggleTapPowerScale(true);
        }

        menuC.HideMainMenu(false);
        menuC.ShowWeightScale();
        // Shows the pile capacity, for example "/ 7" at weight level 0.
        percentageText2.text = "/ " + ((int)weightLevel + 7).ToString();
        menuC.MoveScoreTextIn();

        // gameOver goes false only after setup, which enables touch handling in LateUpdate.
        gameOver = false;

        

        for (int i = 0; i < helperBases.Length; i++)
        {
            helperBases[i].NewGameStarted();
        }

    }

    /// <summary>
    /// Splits currentLevel into blocks whose values j sum exactly to it, each placed on top of a
    /// random pile. While i &gt; 1, j is drawn below i, so i never drops under 1 until a final j =
    /// 1 empties it. For level 5: j = 3 leaves 2, j = 1 leaves 1, j = 1 leaves 0, giving three
    /// blocks.
    /// </summary>
    private void BuildLevelBlocks()
    {


        int i = (int)currentLevel;

        int j;

        int spawnCounter = 0;
        while (i > 0)
        {

            spawnCounter++;


            randomPile = UnityEngine.Random.Range(0, 5);

            // Pile 0 is the center. Piles 1–4 shift by ±2.45 in x, with 1 and 2 lower and nearer
            // (z −1) and 3 and 4 higher and farther (z +1).
            spawnPos = new Vector3(0, -1.7f, 0);

            if (randomPile == 1)
            {
                spawnPos += new Vector3(2.45f, -1.25f, -1f);
            
            }
            else if (randomPile == 2)
            {

                spawnPos += new Vector3(-2.45f, -1.25f, -1f);

            }
            else if (randomPile == 3)
            {
                spawnPos += new Vector3(2.45f, 1.25f, 1f);
            }
            else if (randomPile == 4)
            {
                spawnPos += new Vector3(-2.45f, 1.25f, 1f);
            }



            // Each new block stacks 0.83 higher and 0.02 nearer the camera for every block already
            // in that pile.
            var thisBlock = PathologicalGames.PoolManager.Pools["MainPool"].Spawn(block, spawnPos + new Vector3(0f, 0.83f * blockListContainer[randomPile].Count, -0.02f * blockListContainer[randomPile].Count), Quaternion.identity).gameObject;
            // The block starts at zero scale. Its SetUp receives its position, its pile, its index
            // within the pile and its value j.
            thisBlock.transform.localScale = Vector3.zero;
            blockListContainer[randomPile].Add(thisBlock);
            j = UnityEngine.Random.Range(1, i);

            // Above 20, a chunk is at least i − 20, so large levels need few blocks: at level 50,
            // j falls between 30 and 49.
            if (i > 20)
            {
                j = UnityEngine.Random.Range(i-20, i);
            }

            if(i == 1)
            {
                j = 1;
            }

            // Very large chunks are redrawn between 40 and 115, which is still below i.
            if (j > 116)
            {
                spawnCounter--;
                j = UnityEngine.Random.Range(40, 116);
            }

            i -= j;
            thisBlock.transform.GetComponent<Block>().SetUp(thisBlock.transform.position, randomPile, (blockListContainer[randomPile].Count - 1), j);


        }

        // The count check may end the round or award a clear bonus right after a wave lands.
        CheckBlockCount();

    }

    /// <summary>
    /// Endless wave loop, run under the tag BuildBlocksCoroutine so CheckBlockCount can restart it
    /// and the game over can kill it.
    /// </summary>
    private IEnumerator<float> BuildBlocks(){

        while (true)
        {
            BuildLevelBlocks();

                // currentLevel rises by one per wave, so wave totals go 1, 2, 3 and so on.
                currentLevel++;
                blockCounter++;
                // Every 10th wave picks a random background from bgColors[1] onward, unless the
                // power boost is on.
                if (blockCounter >= 10 && clickPower == 1)
                {
                    blockCounter = 0;
                    colorchangeChecker = UnityEngine.Random.Range(1, bgColors.Length);

                    Movement.Run(skyBoxMat, colorChangeEffect);
                }

                        // Once currentLevel exceeds 10, each wave shortens the wait by 0.01s; for
                        // example, 1.2s becomes 1.1s ten waves later.
                        yield return Timing.WaitForSeconds(spawnRateTime);
                        if (currentLevel > 10)
                        {
                            spawnRateTime -= 0.01f;
                        }
        }

    }

    /// <summary>
    /// Outside the tutorial, each crushed block drops one gem. In the tutorial, only the first five
    /// drop gems, two each.
    /// </summary>
    public void RemoveBlock(GameObject removeBlock, int pileNumber, int gemsToSpawn)
    {
        if (showTutorial == true)
        {
             if(tutorialBlocksCrushed < 5)
            {
                PathologicalGames.PoolManager.Pools["MainPool"].Spawn(gemPrefab, removeBlock.transform.position, Quaternion.identity);
                PathologicalGames.PoolManager.Pools["MainPool"].Spawn(gemPrefab, removeBlock.transform.position, Quaternion.identity);
            }
            tutorialBlocksCrushed++;


        }
        else
        {
            PathologicalGames.PoolManager.Pools["MainPool"].Spawn(gemPrefab, removeBlock.transform.position, Quaternion.identity);
        }

        // Blocks above the removed one are told to fall before it leaves the list, while their
        // indices still line up. If the block is not in the pile, IndexOf gives −1 and every block
        // in that pile falls.
        int tIndex = blockListContainer[pileNumber].IndexOf(removeBlock);

        for (int i = tIndex+1; i < blockListContainer[pileNumber].Count; i++)
        {
            blockListContainer[pileNumber][i].transform.GetComponent<Block>().FallDown();
        }

        blockListContainer[pileNumber].Remove(removeBlock);
        // The block goes back to the pool, then score and pile count are updated; the count check
        // can trigger a clear bonus or cancel the countdown.
        PathologicalGames.PoolManager.Pools["MainPool"].Despawn(removeBlock.transform);
        ScoreUp(1);
        CheckBlockCount();

        // After the fifth tutorial block the finger moves to gem collecting; before that it points
        // at the next block.
        if (showTutorial == true)
        {
            if (tutorialBlocksCrushed == 5)
            {
                ShowGemCollectFinger();
            }else if(tutorialBlocksCrushed < 5)
            {
                CheckAndShowRotatingTutorialFinger();
            }
        }
    }

    /// <summary>
    /// Recounts all five piles. On empty piles it awards a clear bonus and starts the next wave; at
    /// capacity it starts the countdown; and it cancels a running countdown once the count drops
    /// below capacity.
    /// </summary>
    private void CheckBlockCount()
    {
        var tmp = blockListContainer[0].Count + blockListContainer[1].Count + blockListContainer[2].Count + blockListContainer[3].Count + blockListContainer[4].Count;

        // percentageText shows the live count next to the "/ capacity" text in percentageText2.
        percentageText.text = tmp.ToString();


        if (tmp == 0)
        {
            // In a normal round, currentLevel is 2 only right after the first wave, so clearing
            // that single opening block earns no bonus.
            if (currentLevel != 2 && showTutorial == false)
            {
                // The first clear gives +3 points and one extra level, the second +6 points and
                // two more levels.
                skipCounter++;
                currentLevel += skipCounter;
                ScoreUp(skipCounter * 3);

                soundC.PlayClearBonus(skipCounter);

                clearBonusText.gameObject.SetActive(true);
                clearBonusText.text = ("CLEAR BONUS +" + (skipCounter * 3));
                Movement.Run(clearBonusText.transform, clearBonusShowEffect);

                // After a clear, the spawn delay resets to 1.3s.
                spawnRateTime = 1.3f;
            }
            

            // The tutorial grows its waves up to level 4 and rebuilds at once. A normal round
            // restarts the wave coroutine, so the next wave arrives without waiting.
            if (showTutorial == true)
            {
                if(currentLevel < 4)
                {
                    currentLevel++;
                }
                BuildLevelBlocks();
            }
            else
            {
                Timing.KillCoroutines("BuildBlocksCoroutine");
                Timing.RunCoroutine(BuildBlocks(), "BuildBlocksCoroutine");
            }


        }
        else if (tmp >= weightLevel + 7)
        {
            // At or above capacity the countdown starts; further starts return at once while one
            // is running. tmp is clamped so the check below sees a full pile.
            Timing.RunCoroutine(GameOverCoroutine(), "GameOverCoroutine");
            tmp = (int)weightLevel + 7;
        }

        // Dropping below capacity during the countdown cancels it by tag and brings the camera
        // back to −1.25.
        if (camIsMovingDown && tmp < weightLevel + 7 && gameOver == false)
        {
            Timing.KillCoroutines("GameOverCoroutine");
            camIsMovingDown = false;
            Movement.Run(Camera.main.transform, camMoveEffect2);
        }
    }

    private void ShowGemCollectFinger()
    {
        // Only one finger exists at a time: the old one, found by tag, is destroyed first. This
        // one uses SetUp(2), while the block and upgrade fingers use 1.
        Destroy(GameObject.FindGameObjectWithTag("TutorialFinger"));
        GameObject tmp = Instantiate(tutorialFinger, new Vector3(-4.4f, -4.35f, -9f), Quaternion.identity);
        tmp.GetComponent<TutorialFinger>().SetUp(2);
    }

    private void ShowUpgradeFinger()
    {
        Destroy(GameObject.FindGameObjectWithTag("TutorialFinger"));
        GameObject tmp = Instantiate(tutorialFinger, new Vector3(1.1f, -7.23f, -9.1f), Quaternion.identity);
        tmp.GetComponent<TutorialFinger>().SetUp(1);
    }

    public void TutorialFinishedUpgrade()
    {
        soundC.PlaySound("button");
        Destroy(GameObject.FindGameObjectWithTag("TutorialFinger"));

        // Started by name so ShowGameOverScreen can stop it with StopCoroutine.
        StartCoroutine("TutorialEndCoroutine");
    }

    /// <summary>
    /// Final tutorial stage: one value-1 block per wave at a shrinking interval until the piles
    /// reach capacity and the countdown ends the round. As a Unity coroutine it is not stopped by
    /// the Timing kill in GameOverCoroutine; ShowGameOverScreen stops it by name.
    /// </summary>
    private IEnumerator TutorialEndCoroutine()
    {
        tutorialWeightArrow.SetActive(true);
        StartCoroutine("ArrowAnimation");
        tutorialBlockCollider.SetActive(true);

        float tmpWaitTime = 1.2f;

        while (true)
        {
            // currentLevel is forced to 1 each wave, so every wave is a single block of value 1.
            currentLevel = 1;
            BuildLevelBlocks();
            yield return new WaitForSeconds(tmpWaitTime);
            // The interval drops by 0.2s from 1.2s until it is no longer above 0.6s.
            if(tmpWaitTime > 0.6f)
            {
                tmpWaitTime -= 0.2f;
            }
        }
        
    }


    /// <summary>
    /// Pulses the weight arrow between white and red, one 0.45s tween per half-second; EndTutorial
    /// stops it by name.
    /// </summary>
    private IEnumerator ArrowAnimation()
    {
        while(true)
        {
            LeanTween.color(tutorialWeightArrow, Color.white, 0.45f);
            yield return new WaitForSeconds(0.5f);
            LeanTween.color(tutorialWeightArrow, Color.red, 0.45f);
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Shown after the tutorial round ends, popping in with the same tween as the upgrade buttons.
    /// </summary>
    private void ShowEndTutorialBtn()
    {
        endTutorialBtn.SetActive(true);
        endTutorialBtn.transform.localScale = Vector3.zero;
        Movement.Run(endTutorialBtn.transform, upgradeBtnShowEffect);
    }

    /// <summary>
    /// Closes the tutorial for good. It stores ShowTutorial = 1, grants BasePower1 level 1 if it is
    /// still 0, hides the tutorial objects and stops all Timing coroutines, then rebuilds the
    /// helpers, reloads gems and resets to the menu.
    /// </summary>
    public void EndTutorial()
    {
        soundC.PlaySound("button");
        StopCoroutine("ArrowAnimation");
        tutorialWeightArrow.SetActive(false);
        CryptoPlayerPrefs.SetInt("ShowTutorial", 1);
        if(CryptoPlayerPrefs.GetInt("BasePower1", 0) == 0)
        {
            CryptoPlayerPrefs.SetInt("BasePower1", 1);
        }
        endTutorialBtn.gameObject.SetActive(false);
        tutorialBlockCollider.gameObject.SetActive(false);
        menuC.HideWeightScale();
        menuC.ToggleTapPowerScale(false);
        menuC.MoveScoreTextOut();
        gameOver = true;
        Timing.KillCoroutines();

        Heyzap.HeyzapAds.ResumeExpensiveWork();
        showTutorial = false;
        SetUpHelpers();
        // Reloading replaces the in-memory gem count used during the tutorial with the stored one.
        SetUpGemCount();
        ResetGame();
    }

    /// <summary>
    /// Points at the top block of the first non-empty pile, checking 0 to 4 in order. Because z is
    /// set to −9, the zero vector remains only when every pile is empty, and then no finger is
    /// created.
    /// </summary>
    private void CheckAndShowRotatingTutorialFinger()
    {

        Destroy(GameObject.FindGameObjectWithTag("TutorialFinger"));

        Vector3 tmpVect3 = Vector3.zero;

        if (blockListContainer[0].Count > 0)
        {
            tmpVect3 = new Vector3(blockListContainer[0][blockListContainer[0].Count - 1].transform.position.x, blockListContainer[0][blockListContainer[0].Count - 1].transform.position.y, -9f);
        }
        else if (blockListContainer[1].Count > 0)
        {
            tmpVect3 = new Vector3(blockListContainer[1][blockListContainer[1].Count - 1].transform.position.x, blockListContainer[1][blockListContainer[1].Count - 1].transform.position.y, -9f);
        }
        else if (blockListContainer[2].Count > 0)
        {
            tmpVect3 = new Vector3(blockListContainer[2][blockListContainer[2].Count - 1].transform.position.x, blockListContainer[2][blockListContainer[2].Count - 1].transform.position.y, -9f);
        }
        else if (blockListContainer[3].Count > 0)
        {
            tmpVect3 = new Vector3(blockListContainer[3][blockListContainer[3].Count - 1].transform.position.x, blockListContainer[3][blockListContainer[3].Count - 1].transform.position.y, -9f);
        }
        else if (blockListContainer[4].Count > 0)
        {
            tmpVect3 = new Vector3(blockListContainer[4][blockListContainer[4].Count - 1].transform.position.x, blockListContainer[4][blockListContainer[4].Count - 1].transform.position.y, -9f);
        }
        if(tmpVect3 != Vector3.zero)
        {
            GameObject tmp = Instantiate(tutorialFinger, tmpVect3, Quaternion.identity);
            tmp.GetComponent<TutorialFinger>().SetUp(1);
        }
    }

    void HitGem(Transform hitGem)
    {

        hitGem.transform.GetComponent<Gem>().GotHit();

    }

    public void GemCollected(int worth)
    {
        gemCount += worth;
        gemCountText.text = (gemCount.ToString() + " x");

        // The tutorial switches to the upgrade finger once 10 gems are held.
        if (showTutorial == true && gemCount >= 10)
        {
            ShowUpgradeFinger();
        }
        
        // Each helper re-checks its upgrades against the new total.
        for (int i = 0; i < helperBases.Length; i++)
        {
            helperBases[i].CheckGemCountForUpgrades();
        }
    }
    
    private void ScoreUp(int points)
    {
        if(showTutorial == false)
        {

            score += points;
            scoreText.text = score.ToString();
        }
    }

    /// <summary>
    /// Returns the position of the bottom block of a random non-empty pile, or the zero vector when
    /// all piles are empty. The emptiness check comes first, so the retry loop always ends.
    /// </summary>
    public Vector3 GetBlockTargetRandom()
    {

        if(blockListContainer[0].Count + blockListContainer[1].Count + blockListContainer[2].Count + blockListContainer[3].Count + blockListContainer[4].Count == 0)
        {
            return Vector3.zero;
        }

        int tmpNo = UnityEngine.Random.Range(0, 5);
        while (blockListContainer[tmpNo].Count <= 0)
        {
            tmpNo = UnityEngine.Random.Range(0, 5);
        }

        return blockListContainer[tmpNo][0].transform.position;
    }

    /// <summary>
    /// Prefers piles 0–2, the center pile and the two nearer ones, and falls back to any pile when
    /// those are empty. Returns the zero vector when nothing is left.
    /// </summary>
    public Vector3 GetBlockTargetFrontRow()
    {

        if (blockListContainer[0].Count + blockListContainer[1].Count + blockListContainer[2].Count + blockListContainer[3].Count + blockListContainer[4].Count == 0)
        {
            return Vector3.zero;
        }

        int tmpNo;

        if(blockListContainer[0].Count + blockListContainer[1].Count + blockListContainer[2].Count > 0)
        {
             tmpNo = UnityEngine.Random.Range(0, 3);
            while (blockListContainer[tmpNo].Count <= 0)
            {
                tmpNo = UnityEngine.Random.Range(0, 3);
            }
        }else
        {
            tmpNo = UnityEngine.Random.Range(0, 5);
            while (blockListContainer[tmpNo].Count <= 0)
            {
                tmpNo = UnityEngine.Random.Range(0, 5);
            }
        }

        return blockListContainer[tmpNo][0].transform.position;
    }

    public void SpawnDamageIndicator(Vector3 spawnPos, int damage)
    {
        // Jittered up to one unit sideways and placed one unit nearer the camera; the effect then
        // lifts it and returns it to the pool.
        Transform tmpThisDmg = PoolManager.Pools["MainPool"].Spawn(damageIndicator.transform, spawnPos - new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, 1f), Quaternion.identity);
        TextMeshPro tmpDmgText = tmpThisDmg.GetComponent<TextMeshPro>();
        tmpDmgText.text = ("-" + damage);
        Movement.Run(tmpThisDmg, damageIndicatorEffect);
    }

    /// <summary>
    /// Countdown before the round ends: eight camera jolts with alert sounds, spaced 1s, 0.5s, 0.5s
    /// and then 0.25s five times, 3.25s in all. CheckBlockCount can cancel it at any step by
    /// clearing camIsMovingDown and killing the tag.
    /// </summary>
    private IEnumerator<float> GameOverCoroutine()
    {

        // Only one countdown runs; later starts do nothing while camIsMovingDown is set.
        if (camIsMovingDown == false)
        {
            camIsMovingDown = true;

            int i = 0;
            while (i < 8 && camIsMovingDown)
            {

                Movement.Run(Camera.main.transform, camDropSequence);
                soundC.PlayDropAlertSound(i);

                // Warning marks appear on the first, second and fourth step and are parented to
                // the camera so they move with it.
                if (i == 0 || i == 1 || i == 3)
                {
                    GameObject tmpGO = PoolManager.Pools["MainPool"].Spawn(weightExklamationGO.transform, weightExklSpawnPosT.position - new Vector3(0f, 0f, 0.1f), Quaternion.identity).gameObject;
                    tmpGO.transform.parent = Camera.main.transform;
                }


                i++;
                if (i == 1)
                {
                    yield return Timing.WaitForSeconds(1f);
                }else if(i > 1 && i < 4)
                {
                    yield return Timing.WaitForSeconds(.5f);
                }else
                {
                    yield return Timing.WaitForSeconds(.25f);
                }

            }


                // If the countdown is still running after eight steps, the piles never dropped
                // below capacity, so the round ends.
                if (camIsMovingDown == true)
                {

                    // The screenshot waits for end of frame, so it captures the field before the
                    // result screen appears 0.1s later.
                    StartCoroutine(CaptureScreenShot());
                    soundC.PlaySound("gameOver");
                    StartCoroutine(ShowGameOverScreen());


                    // The boost visuals are ended here because the Timing kill below stops
                    // TapPowerBoostCoroutine before it can restore them.
                    if (powerModeParticles.isPlaying)
                    {
                        RenderSettings.skybox = skyBoxMat;
                        powerModeParticles.Stop();
                        scaleIndicatorParticles.Stop();
                    }

                    gameOver = true;

                    GameObject[] tmpGOs = GameObject.FindGameObjectsWithTag("WeightExklamation");

                    for (int j = 0; j < tmpGOs.Length; j++)
                    {
                        PoolManager.Pools["MainPool"].Despawn(tmpGOs[j].transform);
                    }

                    // Stops all Timing coroutines, including the wave loop and any boost, before
                    // the camera lifts away.
                    Timing.KillCoroutines();
                    Movement.Run(Camera.main.transform, camMoveSequence2);

                    Heyzap.HeyzapAds.ResumeExpensiveWork();
                }
            
        }
    }

    /// <summary>
    /// Unity coroutine that builds the results: rate popup or ads, best scores, leaderboard and
    /// achievements, weight-level texts and progress, saving, then the promo square and the weight
    /// indicator. In the tutorial it only stops the tutorial waves and shows the end button.
    /// </summary>
    private IEnumerator ShowGameOverScreen()
    {
        yield return new WaitForSeconds(0.1f);
        if (showTutorial == false)
        {
            menuC.MoveScoreTextOut();
            yield return new WaitForSeconds(0.2f);

            // A score of 150 or more shows the rate popup, once per install, in place of the ad
            // check.
            if (score >= 150 && showRatePopup == true)
            {
                ShowRatePopup();
                showingRatePopup = true;
            }else
            {
                adController.CheckAndShowAds(combinedUpgradeLevel);
            }

            yield return new WaitForSeconds(0.3f);

            colorchangeChecker = 1;
            Movement.Run(skyBoxMat, colorChangeEffect);

            // bestScore is updated here, before SaveVariables writes it further down.
            if (score > bestScore)
            {
                bestScore = score;
                newHighScoreText.SetActive(true);
            }else
            {
                newHighScoreText.SetActive(false);
            }

            if (score > sessionBestScore)
            {
                sessionBestScore = score;
            }

            // The score goes to the leaderboard with a callback that ignores the outcome.
            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", HighScoreSent);



            CheckAndSubmitAchievements();
            CheckAndSubmitRoundsAchievements();

            gameOverBestText.text = ("BEST: " + bestScore);
            
            gameOverScreen.SetActive(true);
            gameOverScoreText.text = score.ToString();

            // Capacity texts: below 19 shows this capacity and the next; 19 shows 19 and MAX; 20
            // or more shows MAX twice. For weightLevel 3 the texts are "10" and "11".
            if((int)weightLevel + 7 < 19)
            {
                GOweightLevelLeft.text = ((int)weightLevel + 7).ToString();
                GOweightLevelRight.text = ((int)weightLevel + 8).ToString();
            }else if((int)weightLevel + 7 < 20)
            {
                GOweightLevelLeft.text = ((int)weightLevel + 7).ToString();
                GOweightLevelRight.text = ("MAX");
            }else
            {
                GOweightLevelLeft.text = ("MAX");
                GOweightLevelRight.text = ("MAX");
            }

            menuC.ShowGameOverScreen(gameOverScreen);



            // The threshold index is clamped to the last entry of weightLevelArray.
            int tmpArrayNo = (int)weightLevel;
            if (tmpArrayNo >= weightLevelArray.Length)
            {
                tmpArrayNo = weightLevelArray.Length - 1;
            }
            // Progress before this round, as a fraction of the threshold; the indicator is placed
            // there at once before it animates.
            float tmpPercentage = (weightLevelProgress / weightLevelArray[tmpArrayNo]);




            if ((int)weightLevel + 7 < 20)
            {
                // The fraction 0–1 maps to x from −3.3 to 3.3: 50 of 200 gives 0.25 and x = −1.65.
                weightIndicator.localPosition = new Vector3(-3.3f + (6.6f * tmpPercentage), -0.65f, 1f);
            }else
            {
                weightIndicator.localPosition = new Vector3(0, -0.65f, 1f);
            }
            yield return new WaitForSeconds(0.2f);

            bool doCount = true;
            if ((int)weightLevel + 7 < 20)
            {


                // This round's score is banked. Reaching the threshold levels up and resets
                // progress to 0, dropping any surplus: 150 + 80 against 200 gives a level-up,
                // progress 0 and an indicator target of 3.3.
                weightLevelProgress += score;
                tmpPercentage = weightLevelProgress / weightLevelArray[tmpArrayNo];
                if (tmpPercentage >= 1)
                {
                    tmpPercentage = 1;
                    weightLevelProgress = 0;
                    weightLevel++;
                    showWeightLevelParticles = true;
                }
                weightIndicatorTarget = -3.3f + (6.6f * tmpPercentage);


            }else
            {
                // At maximum capacity there is no progress to count.
                doCount = false;
            }
            // Saves best score, weight progress, gems and counters after all of them have been
            // updated.
            SaveVariables();

            


            yield return new WaitForSeconds(0.4f);

            // Starts polling for a rewarded video by name; GameOver stops it the same way.
            StartCoroutine("CheckVideoAds");
            ketchappSquareCounter++;

            // Promo square cadence. With combined upgrades under 20, the counter fetches at 1,
            // shows at 2 unless the rate popup is up, and resets at 3. Otherwise it shows at 1 and
            // fetches and resets at 2.
            if (combinedUpgradeLevel < 20)
            {
                if (ketchappSquareCounter == 1)
                {

                    KetchappPromo.FetchKetchappSquare();

                }else if (ketchappSquareCounter == 2 && showingRatePopup == false)
                {

                    int trWidth = Screen.width;   // Use actual screen dimensions:
                    int trHeight = Screen.height;

                    // A 1080×1920 screen is sized as 1242×2208 before the scaling below.
                    if (trWidth == 1080 && trHeight == 1920)
                    {
                        trWidth = 1242;
                        trHeight = 2208;
                    }

                    // Size is 0.7 of the width by height / 3.65, divided by 3 above 370 dpi, by 2
                    // above 200 dpi, and otherwise unscaled. At 1242 wide and 401 dpi, the width
                    // is 869.4 / 3 = 289.8.
                    if (Screen.dpi > 400*0.925f)
                    {
                        KetchappPromo.ShowKetchappSquare(((trWidth / 2f + trWidth / 5f) / 3f), trHeight / 3.65f / 3f);
                    }
                    else if (Screen.dpi > 200)
                    {
                        KetchappPromo.ShowKetchappSquare((trWidth / 2f + trWidth / 5f) / 2f, trHeight / 3.65f / 2f);
                    }
                    else
                    {
                        KetchappPromo.ShowKetchappSquare((trWidth / 2f + trWidth / 5f), trHeight / 3.65f);
                    }
                }
                else if (ketchappSquareCounter >= 3)
                {
                    ketchappSquareCounter = 0;
                }
            }else 
            {

                if (ketchappSquareCounter == 1)
                {
                    // Same sizing rules as in the branch above.
                    int trWidth = Screen.width;   // Use actual screen dimensions:
                    int trHeight = Screen.height;

                    if (trWidth == 1080 && trHeight == 1920)
                    {
                        trWidth = 1242;
                        trHeight = 2208;
                    }

                    if (Screen.dpi > 400*0.925f)
                    {
                        KetchappPromo.ShowKetchappSquare(((trWidth / 2f + trWidth / 5f) / 3f), trHeight / 3.65f / 3f);
                    }
                    else if (Screen.dpi > 200)
                    {
                        KetchappPromo.ShowKetchappSquare((trWidth / 2f + trWidth / 5f) / 2f, trHeight / 3.65f / 2f);
                    }
                    else
                    {
                        KetchappPromo.ShowKetchappSquare((trWidth / 2f + trWidth / 5f), trHeight / 3.65f);
                    }

                }
                else if (ketchappSquareCounter == 2)
                {
                    KetchappPromo.FetchKetchappSquare();

                    ketchappSquareCounter = 0;
                }


            }





            yield return new WaitForSeconds(0.2f);

            // The indicator slides to weightIndicatorTarget with the count sound playing; its
            // completion stops the sound and spawns the level-up particles.
            if (doCount)
            {
                Movement.Run(weightIndicator, moveWeightIndicatorSequence);
                soundC.PlaySound("count");
            }
        
        }else
        {
            StopCoroutine("TutorialEndCoroutine");
            ShowEndTutorialBtn();
        }
    }

    private void HighScoreSent(bool success)
    {

    }

    /// <summary>
    /// Runs when the indicator slide completes. Particles and sound play only once per level-up
    /// because the flag is cleared here.
    /// </summary>
    private void CheckSpawnWeightLevelParticles()
    {
        soundC.StopCountingSound();
        if(showWeightLevelParticles == true)
        {
            showWeightLevelParticles = false;

            PathologicalGames.PoolManager.Pools["MainPool"].Spawn(weightParticles.transform, weightIndicator.transform.position, Quaternion.identity);

            soundC.PlaySound("weightLevelUp");
        }
    }

    public void DeleteAllPlayerPrefs()
    {
        soundC.PlaySound("button");
        CryptoPlayerPrefs.DeleteAll();
        // Reloading the scene restarts from default values, which puts the next round back into
        // the tutorial.
        Application.LoadLevel("gameScene");
    }

    public void AddGems()
    {
        // Grants 500 gems and stores the total at once instead of waiting for the next save.
        GemCollected(500);
        CryptoPlayerPrefs.SetInt("GemCount", gemCount);
    }

    /// <summary>
    /// Result-screen button that returns to the menu; ignored while canClickButtons is false.
    /// </summary>
    public void GameOver()
    {

        if (canClickButtons == true)
        {
            camIsMovingDown = false;
            soundC.PlaySound("button");
            // Video-ad polling and the button are stopped first, so the button cannot reappear on
            // the menu.
            StopCoroutine("CheckVideoAds");
            videoAdBtnContainer.SetActive(false);
            showingVideoAdBtn = false;

            Timing.KillCoroutines("WaitAndWobble");
            // All Timing coroutines stop, including the button wobble, before ResetGame clears the
            // round.
            Timing.KillCoroutines();
            ResetGame();
            KetchappPromo.RemoveKetchappSquare();
        }
        
    }

    public void CheckAllHelpers()
    {

        for (int i = 0; i < helperBases.Length; i++)
        {

            helperBases[i].CheckHideUpgradeBtns();
        }

    }

    private void DisableClearBonusText()
    {
        clearBonusText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Index of a block within its pile, 0 being the bottom; a block found in no pile also returns
    /// 0.
    /// </summary>
    public int GetBlockNumber(GameObject blocko)
    {

        for (int i = 0; i < blockListContainer.Count; i++)
        {
            if (blockListContainer[i].Contains(blocko)) {
                return blockListContainer[i].IndexOf(blocko);
            }
        }

        return 0;
    }

    /// <summary>
    /// Opens a fresh bonus wheel over a hidden menu and tints the skybox. BackFromBonusWheel
    /// restores bgColors[1] and the menu.
    /// </summary>
    public void BonusWheelBtnPressed()
    {
        soundC.PlaySound("button");

        menuC.HideStartGameCollider(false);
        menuC.HideMainMenu(true);
        Instantiate(bonusWheelGO).GetComponent<BonusWheel>().ResetBonusWheel();

        Movement.Run(skyBoxMat, bonusColorChangeEffect);


    }

    public void BackFromBonusWheel()
    {
        // Helpers re-check their upgrade buttons on return.
        CheckAllHelpers();

        colorchangeChecker = 1;
        Movement.Run(skyBoxMat, colorChangeEffect);

        StartCoroutine(menuC.ShowMainMenu());
    }

    /// <summary>
    /// Same pattern as the bonus wheel, with the offline screen and its own tint;
    /// BackFromOfflineGems restores the menu color.
    /// </summary>
    public void OfflineBtnPressed()
    {
        soundC.PlaySound("button");

        menuC.HideStartGameCollider(false);
        menuC.HideMainMenu(true);
        Instantiate(offlineScreenGO);

        Movement.Run(skyBoxMat, offlineColorChangeEffect);


    }

    public void BackFromOfflineGems()
    {
        colorchangeChecker = 1;
        Movement.Run(skyBoxMat, colorChangeEffect);

        StartCoroutine(menuC.ShowMainMenu());
    }

    public void ScreenShotShare()
    {
        if (canClickButtons == true)
        {
            soundC.PlaySound("button");
            StartCoroutine(CaptureScreenShotAndShare());
        }
    }

    /// <summary>
    /// Shares the texture captured at the last game over together with the score. Only Android and
    /// iOS are handled; other platforms do nothing.
    /// </summary>
    private IEnumerator CaptureScreenShotAndShare()
    {

        yield return new WaitForEndOfFrame();
        if (Application.platform == RuntimePlatform.Android)
        {
            EasyMobile.MobileNativeShare.ShareTexture2D(tmp2D, "screenshot", "OMG! I just crushed " + score.ToString() + " Blocks playing #Blocks !", "https://play.google.com/store/apps/details?id=com.example.blocks");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            EasyMobile.MobileNativeShare.ShareTexture2D(tmp2D, "screenshot", "OMG! I just crushed " + score.ToString() + " Blocks playing #Blocks !", "https://itunes.apple.com/app/blocks/idYOUR_APP_STORE_ID");
        }

    }

    private IEnumerator CaptureScreenShot()
    {

        yield return new WaitForEndOfFrame();

        tmp2D = EasyMobile.MobileNativeShare.CaptureScreenshot();

    }

    public void RateBtn()
    {

        // Works only while gameOver is true and buttons are enabled, and opens the store page for
        // the running platform.
        if (gameOver == true && canClickButtons == true)
        {

            soundC.PlaySound("button");

            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("market://details?id=com.example.blocks");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("https://itunes.apple.com/app/blocks/idYOUR_APP_STORE_ID");
            }
        }
    }

    /// <summary>
    /// Records FacebookLike, then calls a Java method by name on the current Android activity.
    /// </summary>
    public void FacebookLike()
    {
        if (canClickButtons == true)
        {

            soundC.PlaySound("button");
            CryptoPlayerPrefs.SetInt("FacebookLike", 1);
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("FacebookAndroidLike");

        }
    }


    public void InstagramBtn()
    {
        if (canClickButtons == true)
        {
            soundC.PlaySound("button");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("InstagramAndroid");
        }
    }

    /// <summary>
    /// Same native call pattern, but without the canClickButtons gate; the Twitter follow below
    /// works the same way.
    /// </summary>
    public void FacebookLikeTallera()
    {

        soundC.PlaySound("button");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("FacebookAndroidLikeTallera");


    }

    public void TwitterFollow()
    {
        if (canClickButtons == true)
        {
            soundC.PlaySound("button");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("TwitterFollow");
        }
    }

    public void TwitterTalleraFollow()
    {

        soundC.PlaySound("button");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("TwitterTalleraFollow");


    }

    private void ShowRatePopup()
    {
        ratePopupGO = Instantiate(ratePopup, new Vector3(0f, 20f, -9.4f), Quaternion.identity);
    }

    /// <summary>
    /// Either answer hides the popup for good by storing ShowPopup = 0. Yes also goes through
    /// RateBtn, which plays the button sound and opens the store.
    /// </summary>
    public void RatePopupYes()
    {
        Destroy(ratePopupGO);
        showRatePopup = false;
        showingRatePopup = false;
        CryptoPlayerPrefs.SetInt("ShowPopup", 0);
        RateBtn();
    }

    public void RatePopupNo()
    {
        Destroy(ratePopupGO);
        soundC.PlaySound("button");
        showRatePopup = false;
        showingRatePopup = false;
        CryptoPlayerPrefs.SetInt("ShowPopup", 0);
    }

    public void ShowLeaderboard()
    {
        soundC.PlaySound("button");
        // If the player is not signed in, this only retries sign-in, and the board opens on a
        // later tap.
        if (Social.localUser.authenticated)
        {
            // show leaderboard UI
            Social.ShowLeaderboardUI();

        }
        else
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    public void ShowAchievements()
    {

        soundC.PlaySound("button");
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();

        }
        else
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    /// <summary>
    /// Thresholds are checked independently, so one score reports every lower tier too: 600 reports
    /// the 100, 250 and 500 achievements at full progress.
    /// </summary>
    private void CheckAndSubmitAchievements()
    {


        if (score >= 100)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SCORE_100", 100.0, AchievementCallback); //First Achievement
        }

        if(score >= 250)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SCORE_250", 100.0, AchievementCallback);
        }

        if (score >= 500)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SCORE_500", 100.0, AchievementCallback);
        }

        if (score >= 750)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SCORE_750", 100.0, AchievementCallback);
        }

        if (score >= 1000)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SCORE_1000", 100.0, AchievementCallback);
        }

        if (score >= 1500)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_SCORE_1500", 100.0, AchievementCallback);
        }

    }

    /// <summary>
    /// Counts lifetime rounds, including the current one, which StartNewGame has already counted.
    /// </summary>
    private void CheckAndSubmitRoundsAchievements()
    {
        if (roundsPlayed >= 100)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_ROUNDS_100", 100.0, AchievementCallback);
        }

        if (roundsPlayed >= 500)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_ROUNDS_500", 100.0, AchievementCallback);
        }

        if (roundsPlayed >= 1000)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_ROUNDS_1000", 100.0, AchievementCallback);
        }

        if (roundsPlayed >= 5000)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_ROUNDS_5000", 100.0, AchievementCallback);

        }
    }

    private void AchievementCallback(bool success)
    {

    }


    /// <summary>
    /// Polls about every 0.7s. It shows the button when a rewarded video is ready and buttons are
    /// enabled, and otherwise requests one.
    /// </summary>
    private IEnumerator CheckVideoAds()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (Heyzap.HZIncentivizedAd.IsAvailable() == true && canClickButtons == true)
            {

                // Started by name on each poll; ShowVideoAdBtn does nothing while the button is
                // already up.
                StartCoroutine("ShowVideoAdBtn");

            }else
            {
                Heyzap.HZIncentivizedAd.Fetch();
            }

            yield return new WaitForSeconds(0.5f);
        }

    }

    private IEnumerator ShowVideoAdBtn()
    {
        if (showingVideoAdBtn == false)
        {

            // Integer math: the average upgrade level, truncated, times 10. Levels 3+2+2 give 7 /
            // 3 = 2, so 20, raised to the floor of 30; 5+5+2 give 40.
            videoAdBtnWorth = ((CryptoPlayerPrefs.GetInt("BasePower1", 0) + CryptoPlayerPrefs.GetInt("BasePower2", 0) + CryptoPlayerPrefs.GetInt("BasePower3", 0)) / 3 * 10);
            if(videoAdBtnWorth < 30)
            {
                videoAdBtnWorth = 30;
            }

            videoAdBtnText.text = "GET " + videoAdBtnWorth + "\n GEMS!";

            Timing.KillCoroutines("WaitAndWobbleVideoAdBtn");
            showingVideoAdBtn = true;
            videoAdBtnContainer.SetActive(true);

            videoAdBtn.transform.localScale = Vector3.zero;
            Movement.Run(videoAdBtn.transform, showBtnSequence);


            // Wobbling starts a second after the pop-in, under a tag that WatchVideoAd and this
            // method kill.
            yield return new WaitForSeconds(1f);
            Timing.RunCoroutine(WaitAndWobbleVideoAdBtn(), Segment.Update, "WaitAndWobbleVideoAdBtn");
        }


        yield return 0;
    }


    /// <summary>
    /// Two wobbles 0.4s apart, then a 1.5s rest, repeated. Exceptions from starting the tween are
    /// caught, so the loop keeps running.
    /// </summary>
    private IEnumerator<float> WaitAndWobbleVideoAdBtn()
    {
        yield return Timing.WaitForSeconds(0.5f);
        while (true)
        {

            try
			{                
                Movement.Run(videoAdBtn.transform, wobbleSequenceVideoAd);
            }
            catch (Exception)
			{
			}

            yield return Timing.WaitForSeconds(0.4f);

			try
			{
                Movement.Run(videoAdBtn.transform, wobbleSequenceVideoAd);
            }
            catch (Exception)
            {
            }

            yield return Timing.WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Disables buttons and shows the load indicator while the ad controller plays the video.
    /// Hiding the button clears showingVideoAdBtn, so CheckVideoAds can show it again later.
    /// </summary>
    public void WatchVideoAd()
    {
        soundC.PlaySound("button");
        canClickButtons = false;
        loadIndicator.SetActive(true);
        Timing.KillCoroutines("WaitAndWobbleVideoAdBtn");
        showingVideoAdBtn = false;
        videoAdBtnContainer.SetActive(false);
        adController.ShowVideoAdForCoins();
    }

    /// <summary>
    /// Rewards the value shown on the button when it last appeared.
    /// </summary>
    public void AddIncentivizedGems()
    {
        soundC.PlaySound("gemCollect");
        GemCollected(videoAdBtnWorth);
    }

    /// <summary>
    /// Turns the tutorial back on for this run only; the stored ShowTutorial value is not changed.
    /// </summary>
    public void ResetTutorial()
    {
        showTutorial = true;
        tutorialBlocksCrushed = 0;
    }
}
