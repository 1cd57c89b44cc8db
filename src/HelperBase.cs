/*
 * Runs one of three upgradeable helper stations that fire projectiles at blocks, with its level
 * stored under a key chosen by helperNumber. SetUp takes the shared animation effects and prices,
 * loads the level, sets the firing interval and builds the upgrade UI; the other methods read what
 * it stores. The price is always defaultPrice + upgradePrice * basePower. The showingUpgradeBtn
 * flag is shared by the show, hide and wobble paths, so the button animates in once per showing.
 * UpgradePower spends gems, raises and saves the level and starts firing at level 1;
 * ShootNewHelperCoroutine then calls ShootNewHelper every baseWaitTime, which picks a projectile
 * by level band.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MovementEffects;
using PathologicalGames;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelperBase : MonoBehaviour
{
    /// <summary>
    /// Selects which saved key, BasePower1 to BasePower3, SetUp reads and SaveVariables writes; any
    /// other value neither loads nor saves a level.
    /// </summary>
    public int helperNumber = 1;
    public int maxLevel = 55;
    private GameController gameC;
    private SoundController soundC;
    /// <summary>
    /// Upgrade level. At 0 the station is not built and does not fire; the value drives the price,
    /// the firing interval, the projectile band and the level indicators.
    /// </summary>
    public int basePower;
    /// <summary>
    /// Seconds between shots, set from basePower in SetUp and UpgradePower and reread by the firing
    /// coroutine on every pass.
    /// </summary>
    public float baseWaitTime;
    /// <summary>
    /// True while the upgrade button is shown. It stops CheckGemCountForUpgrades from replaying the
    /// show animation, and WaitAndWobble runs only while it stays set.
    /// </summary>
    private bool showingUpgradeBtn;
    public GameObject upgradeBtn;
    public GameObject helperBase;
    public GameObject helperBaseBG;
    private Effect<Transform, float> upgradeBtnShowEffect;
    private Effect<Transform, float> baseShowEffect;
    private Sequence<Transform, float> wobbleSequence;
    private Effect<Transform, float> wobbleEffect1;
    private Effect<Transform, float> wobbleEffect2;
    private Effect<Transform, float> moveUpgradeTextEffect1;
    private Effect<Transform, float> moveUpgradeTextEffect2;
    public SpriteRenderer gemSprite;
    /// <summary>
    /// Index 0 is used while the upgrade is unaffordable and index 1 while the button is shown;
    /// upgradeColors follows the same order.
    /// </summary>
    public Sprite[] gemSprites;
    public SpriteRenderer upgradeBtnSprite;
    public Sprite[] upgradeBtnSprites;
    public Color[] upgradeColors;
    public TextMeshPro upgradeText;
    private int defaultPrice;
    private int upgradePrice;
    public Transform upgradePriceContainer;
    public TextMeshPro upgradeStatusText;
    public GameObject upgradeParticles;
    public GameObject upgradeParticles2;
    public GameObject helperGO;
    public GameObject helper2GO;
    public GameObject rocketGO;
    public GameObject rocket2GO;
    public GameObject laserGO;
    public GameObject starShotGO;
    public GameObject redShotGO;
    public GameObject redShotGO2;
    public GameObject redShotGO3;
    public GameObject sonicGO;
    public GameObject shortLaserGO;
    public GameObject shortLaserGO2;
    public GameObject shortLaserGO3;
    public GameObject ringShot1;
    public GameObject ringShot2;
    public GameObject ringShot3;
    public GameObject doubleShot1;
    public GameObject doubleShot2;
    public GameObject doubleShot3;
    /// <summary>
    /// Indexed by (basePower + 1) / 4, so at the default maxLevel of 55 it reaches index 13 and
    /// needs at least 14 entries.
    /// </summary>
    public Sprite[] indicatorSprites;
    public SpriteRenderer nextIndicatorSprite;
    public SpriteRenderer activeIndicatorSprite;

    private void Awake()
    {
        // Both lookups need objects tagged GameController and SoundController in the scene; SetUp,
        // UpgradePower and ShootNewHelper all use the references found here.
        gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
    }

    /// <summary>
    /// The effects and prices stored here are read by every later method, and the level is loaded
    /// before any UI is built because the price, interval and indicators all derive from it.
    /// </summary>
    public void SetUp(Effect<Transform, float> upgradeBtnShowEffect, Effect<Transform, float> baseShowEffect, Sequence<Transform, float> wobbleSequence, Effect<Transform, float> wobbleEffect1, Effect<Transform, float> wobbleEffect2, Effect<Transform, float> moveUpgradeTextEffect1, Effect<Transform, float> moveUpgradeTextEffect2, int defaultPrice, int upgradePrice)
    {
        this.upgradeBtnShowEffect = upgradeBtnShowEffect;
        this.baseShowEffect = baseShowEffect;
        this.wobbleSequence = wobbleSequence;
        this.wobbleEffect1 = wobbleEffect1;
        this.wobbleEffect2 = wobbleEffect2;
        this.moveUpgradeTextEffect1 = moveUpgradeTextEffect1;
        this.moveUpgradeTextEffect2 = moveUpgradeTextEffect2;
        this.defaultPrice = defaultPrice;
        this.upgradePrice = upgradePrice;
        // During the tutorial the saved level is ignored and the station starts unbuilt.
        if (!GameController.showTutorial)
        {
            if (helperNumber == 1)
            {
                basePower = CryptoPlayerPrefs.GetInt("BasePower1", 0);
            }
            else if (helperNumber == 2)
            {
                basePower = CryptoPlayerPrefs.GetInt("BasePower2", 0);
            }
            else if (helperNumber == 3)
            {
                basePower = CryptoPlayerPrefs.GetInt("BasePower3", 0);
            }
        }
        else
        {
            basePower = 0;
        }
        // Levels 1 to 3 take 0.4 s off per level: 1.6, 1.2, 0.8. Levels 4 and up load as 0.35 s,
        // the same as UpgradePower sets.
        if (basePower == 0)
        {
            baseWaitTime = 1.6f;
        }
        else if (basePower < 4)
        {
            baseWaitTime = 1.6f - basePower % 4 * 0.4f;
        }
        else
        {
            baseWaitTime = 0.35f;
        }
        // Price example: with defaultPrice 10, upgradePrice 5 and basePower 2 the label shows 10 +
        // 5 * 2 = 20.
        upgradeText.text = (defaultPrice + upgradePrice * basePower).ToString();
        if (basePower > 0)
        {
            helperBaseBG.SetActive(false);
            helperBase.SetActive(true);
            // Scale is zeroed first so baseShowEffect grows the base in from nothing.
            helperBase.transform.localScale = Vector3.zero;
            Movement.Run(helperBase.transform, baseShowEffect);
            upgradeBtnSprite.sprite = upgradeBtnSprites[1];
            upgradeStatusText.gameObject.SetActive(true);
            // At max level CheckHideUpgradeBtns always hides the button, and HideUpgradeBtn then
            // switches the price container off.
            if (basePower >= maxLevel)
            {
                upgradeStatusText.text = "MAX";
                CheckHideUpgradeBtns();
            }
            else
            {
                upgradeStatusText.text = basePower.ToString();
            }
        }
        else
        {
            // An unbuilt station shows only its background, and its status text is left inactive
            // until the first purchase turns it on.
            helperBaseBG.SetActive(true);
            helperBase.SetActive(false);
        }
        // Runs after basePower is loaded so the indicators and the affordability check use the
        // stored level.
        SetupLevelIndicators();
        CheckGemCountForUpgrades();
    }

    public void NewGameStarted()
    {
        // An unbuilt station does not fire here; it starts firing from UpgradePower when it
        // reaches level 1.
        if (basePower > 0)
        {
            Timing.RunCoroutine(ShootNewHelperCoroutine(), Segment.Update);
        }
    }

    /// <summary>
    /// Only ever shows the button; CheckHideUpgradeBtns is the matching hide path.
    /// </summary>
    public void CheckGemCountForUpgrades()
    {
        // Shows the button only when gems cover the current price, it is not already showing and
        // the level is below max, so a second wobble coroutine is not started while one runs.
        if (GameController.gemCount >= defaultPrice + upgradePrice * basePower && !showingUpgradeBtn && basePower < maxLevel)
        {
            showingUpgradeBtn = true;
            Movement.Run(upgradePriceContainer, moveUpgradeTextEffect1);
            gemSprite.sprite = gemSprites[1];
            upgradeText.color = upgradeColors[1];
            upgradeText.text = (defaultPrice + upgradePrice * basePower).ToString();
            upgradeBtn.SetActive(true);
            upgradeBtn.transform.localScale = Vector3.zero;
            Movement.Run(upgradeBtn.transform, upgradeBtnShowEffect);
            Timing.RunCoroutine(WaitAndWobble(), Segment.Update, "WaitAndWobble");
        }
    }

    /// <summary>
    /// Buys one level if affordable: charges gems, raises basePower, updates the interval, visuals
    /// and labels, saves, then refreshes the combined level and the indicators.
    /// </summary>
    public void UpgradePower()
    {
        // Affordability and max level are rechecked here, so a call with too few gems changes
        // nothing apart from the tutorial step below.
        if (GameController.gemCount >= defaultPrice + upgradePrice * basePower && basePower < maxLevel)
        {
            soundC.PlaySound("upgrade");
            PoolManager.Pools["MainPool"].Spawn(upgradeParticles.transform, transform.position + new Vector3(0f, 0f, 1f), Quaternion.identity);
            // Charges the price of the current level, before basePower is raised.
            GameController.gemCount = GameController.gemCount - (defaultPrice + upgradePrice * basePower);
            gameC.gemCountText.text = GameController.gemCount.ToString() + " x";
            basePower++;
            // The first three upgrades step the 1.6 s start down to 1.2, 0.8 and 0.4 s; from level
            // 4 on the wait is fixed at 0.35 s.
            if (basePower < 4)
            {
                baseWaitTime -= 0.4f;
            }
            else
            {
                baseWaitTime = 0.35f;
            }
            // (basePower + 1) % 4 == 0 holds at levels 3, 7, 11 and so on, the same levels where
            // SetupLevelIndicators hides the next indicator and moves the active one to a new
            // sprite.
            if ((basePower + 1) % 4 == 0)
            {
                PoolManager.Pools["MainPool"].Spawn(upgradeParticles2.transform, helperBase.transform.position + new Vector3(0f, 0f, -1f), Quaternion.identity);
            }
            // The first purchase builds the station: it starts firing unless the game is over, and
            // the background is replaced by the animated base.
            if (basePower == 1)
            {
                if (!GameController.gameOver)
                {
                    Timing.RunCoroutine(ShootNewHelperCoroutine(), Segment.Update);
                }
                helperBaseBG.SetActive(false);
                helperBase.SetActive(true);
                helperBase.transform.localScale = Vector3.zero;
                Movement.Run(helperBase.transform, baseShowEffect);
                upgradeStatusText.gameObject.SetActive(true);
            }
            // Equality is enough because basePower rises by one per call and the guard above stops
            // upgrades once it reaches maxLevel.
            if (basePower == maxLevel)
            {
                upgradeStatusText.text = "MAX";
            }
            else
            {
                upgradeStatusText.text = basePower.ToString();
            }
            upgradeText.text = (defaultPrice + upgradePrice * basePower).ToString();
            gameC.CheckAllHelpers();
            upgradeBtnSprite.sprite = upgradeBtnSprites[1];
            // SaveVariables runs first so the sum below reads this helper's new level; during the
            // tutorial nothing is saved, so the sum keeps the stored levels.
            SaveVariables();
            gameC.combinedUpgradeLevel = CryptoPlayerPrefs.GetInt("BasePower1", 0) + CryptoPlayerPrefs.GetInt("BasePower2", 0) + CryptoPlayerPrefs.GetInt("BasePower3", 0);
            SetupLevelIndicators();
        }
        // Runs whether or not the upgrade went through.
        if (GameController.showTutorial)
        {
            gameC.TutorialFinishedUpgrade();
        }
    }

    private void SaveVariables()
    {
        // Nothing is written during the tutorial, so gems spent and levels bought there are not
        // stored.
        if (!GameController.showTutorial)
        {
            // The gem count is saved together with the level so the spend and the upgrade are
            // stored as a pair.
            CryptoPlayerPrefs.SetInt("GemCount", GameController.gemCount);
            if (helperNumber == 1)
            {
                CryptoPlayerPrefs.SetInt("BasePower1", basePower);
            }
            else if (helperNumber == 2)
            {
                CryptoPlayerPrefs.SetInt("BasePower2", basePower);
            }
            else if (helperNumber == 3)
            {
                CryptoPlayerPrefs.SetInt("BasePower3", basePower);
            }
        }
    }

    /// <summary>
    /// Fires for as long as the coroutine runs; the loop has no exit of its own.
    /// </summary>
    private IEnumerator<float> ShootNewHelperCoroutine()
    {
        // Staggers the first shot by a random 0.01 to 0.2 s, and each later wait varies by up to
        // 0.01 s either way.
        yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
        while (true)
        {
            yield return Timing.WaitForSeconds(baseWaitTime + UnityEngine.Random.Range(-0.01f, 0.01f));
            ShootNewHelper();
            // The base wobbles after each pass, even when ShootNewHelper found no target and fired
            // nothing.
            Movement.Run(helperBase.transform, wobbleSequence);
        }
    }

    /// <summary>
    /// Spawns one projectile chosen by level band and sends it at a block target.
    /// </summary>
    private void ShootNewHelper()
    {
        // A zero vector means no target, so no shot is spawned. Each spawn below asks
        // GetBlockTargetRandom again, so the target used can differ from the one checked.
        if (gameC.GetBlockTargetRandom() == Vector3.zero)
        {
            return;
        }
        // Levels come in bands of four. Inside a band starting at low, Random.Range(low, low + 4)
        // returns an int from low to low + 3, so the newer projectile is chosen with chance
        // (basePower - low + 1) / 4; at basePower 5 the rolls 4 and 5 pass, 2 in 4. At the top of
        // a band it is always chosen, matching the next band's fallback.
        if (basePower < 4)
        {
            // Every shot spawns from MainPool at the background's x and y with z fixed at -5.
            PoolManager.Pools["MainPool"].Spawn(helperGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Helper>().SetUp(false, gameC.GetBlockTargetRandom());
        }
        else if (basePower < 8)
        {
            if (UnityEngine.Random.Range(4, 8) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(helper2GO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Helper2>().SetUp(false, gameC.GetBlockTargetRandom());
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(helperGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Helper>().SetUp(false, gameC.GetBlockTargetRandom());
            }
        }
        else if (basePower < 12)
        {
            if (UnityEngine.Random.Range(8, 12) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(rocketGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Rocket>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(helper2GO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Helper2>().SetUp(false, gameC.GetBlockTargetRandom());
            }
        }
        else if (basePower < 16)
        {
            if (UnityEngine.Random.Range(12, 16) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(rocket2GO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Rocket>().SetUp(gameC.GetBlockTargetRandom(), 1);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(rocketGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Rocket>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
        }
        else if (basePower < 20)
        {
            if (UnityEngine.Random.Range(16, 20) <= basePower)
            {
                // Lasers take their target from GetBlockTargetFrontRow instead of a random block.
                PoolManager.Pools["MainPool"].Spawn(laserGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Laser>().SetUp(gameC.GetBlockTargetFrontRow(), 0);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(rocket2GO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Rocket>().SetUp(gameC.GetBlockTargetRandom(), 1);
            }
        }
        else if (basePower < 24)
        {
            if (UnityEngine.Random.Range(20, 24) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(laserGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Laser>().SetUp(gameC.GetBlockTargetFrontRow(), 1);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(laserGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Laser>().SetUp(gameC.GetBlockTargetFrontRow(), 0);
            }
        }
        else if (basePower < 28)
        {
            if (UnityEngine.Random.Range(24, 28) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(starShotGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<StarShot>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(laserGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<Laser>().SetUp(gameC.GetBlockTargetFrontRow(), 1);
            }
        }
        else if (basePower < 32)
        {
            if (UnityEngine.Random.Range(28, 32) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(redShotGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(starShotGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<StarShot>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
        }
        else if (basePower < 36)
        {
            if (UnityEngine.Random.Range(32, 36) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(redShotGO2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 1);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(redShotGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
        }
        else if (basePower < 40)
        {
            if (UnityEngine.Random.Range(36, 40) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(redShotGO3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 2);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(redShotGO2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 1);
            }
        }
        else if (basePower < 44)
        {
            if (UnityEngine.Random.Range(40, 44) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(sonicGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<SonicBoom>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(redShotGO3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 2);
            }
        }
        else if (basePower < 48)
        {
            if (UnityEngine.Random.Range(44, 48) <= basePower)
            {
                // From here on each tier is a different prefab driven by RedShot, with the second
                // SetUp argument rising from 4 to 12.
                PoolManager.Pools["MainPool"].Spawn(shortLaserGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 4);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(sonicGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<SonicBoom>().SetUp(gameC.GetBlockTargetRandom(), 0);
            }
        }
        else if (basePower < 52)
        {
            if (UnityEngine.Random.Range(48, 52) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(shortLaserGO2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 5);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(shortLaserGO, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 4);
            }
        }
        else if (basePower < 56)
        {
            if (UnityEngine.Random.Range(52, 56) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(shortLaserGO3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 6);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(shortLaserGO2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 5);
            }
        }
        else if (basePower < 60)
        {
            // With maxLevel at its default of 55, the bands from 56 up are reached only if
            // maxLevel is raised or a stored level is higher.
            if (UnityEngine.Random.Range(56, 60) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(ringShot1, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 7);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(shortLaserGO3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 6);
            }
        }
        else if (basePower < 64)
        {
            if (UnityEngine.Random.Range(60, 64) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(ringShot2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 8);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(ringShot1, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 7);
            }
        }
        else if (basePower < 68)
        {
            if (UnityEngine.Random.Range(64, 68) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(ringShot3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 9);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(ringShot2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 8);
            }
        }
        else if (basePower < 72)
        {
            if (UnityEngine.Random.Range(68, 72) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(doubleShot1, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 10);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(ringShot3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 9);
            }
        }
        else if (basePower < 76)
        {
            if (UnityEngine.Random.Range(72, 76) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(doubleShot2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 11);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(doubleShot1, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 10);
            }
        }
        else if (basePower < 80)
        {
            if (UnityEngine.Random.Range(76, 80) <= basePower)
            {
                PoolManager.Pools["MainPool"].Spawn(doubleShot3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 12);
            }
            else
            {
                PoolManager.Pools["MainPool"].Spawn(doubleShot2, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 11);
            }
        }
        else
        {
            // From level 80 every shot is the top tier.
            PoolManager.Pools["MainPool"].Spawn(doubleShot3, new Vector3(helperBaseBG.transform.position.x, helperBaseBG.transform.position.y, -5f), Quaternion.identity).GetComponent<RedShot>().SetUp(gameC.GetBlockTargetRandom(), 12);
        }
    }

    public void CheckHideUpgradeBtns()
    {
        // Hides when the current price is no longer covered, as after spending gems, or at max
        // level.
        if (GameController.gemCount < defaultPrice + upgradePrice * basePower || basePower >= maxLevel)
        {
            HideUpgradeBtn();
        }
    }

    private void HideUpgradeBtn()
    {
        // At max level the price container is switched off instead of being slid back with
        // moveUpgradeTextEffect2.
        if (basePower >= maxLevel)
        {
            upgradePriceContainer.gameObject.SetActive(false);
        }
        else
        {
            Movement.Run(upgradePriceContainer, moveUpgradeTextEffect2);
            gemSprite.sprite = gemSprites[0];
            upgradeText.color = upgradeColors[0];
        }
        upgradeBtn.SetActive(false);
        upgradeBtn.transform.localScale = Vector3.zero;
        // Clearing the flag lets CheckGemCountForUpgrades show the button again and ends the
        // WaitAndWobble loop at its next check.
        showingUpgradeBtn = false;
    }

    private IEnumerator<float> WaitAndWobble()
    {
        // The first wobble comes 1 s after the button appears; each cycle then wobbles twice, 0.4
        // s apart, and pauses 1.5 s.
        yield return Timing.WaitForSeconds(1f);
        while (showingUpgradeBtn)
        {
            // Any exception from Movement.Run is caught and ignored, so the loop keeps cycling.
            try
            {
                Movement.Run(upgradeBtn.transform, wobbleSequence);
            }
            catch (System.Exception)
            {
            }
            yield return Timing.WaitForSeconds(0.4f);
            // Rechecked because the button may have been hidden during the 0.4 s wait.
            if (showingUpgradeBtn)
            {
                try
                {
                    Movement.Run(upgradeBtn.transform, wobbleSequence);
                }
                catch (System.Exception)
                {
                }
            }
            yield return Timing.WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Derives two indicator sprites from basePower in groups of four levels: the active one for
    /// the last group completed, at levels 3, 7, 11 and so on, and the next one for the group in
    /// progress.
    /// </summary>
    private void SetupLevelIndicators()
    {
        // Example: basePower 5 gives next index 6 / 4 = 1 and active index 0; basePower 3 gives
        // next index 1, hidden since 4 % 4 == 0, and active index 0.
        int nextIndicatorIndex = (basePower + 1) / 4;
        int activeIndicatorIndex = (basePower + 1) / 4 - 1;
        // The next indicator is hidden at max level and wherever the active indicator has just
        // moved to a new sprite.
        if (basePower == maxLevel || (basePower + 1) % 4 == 0)
        {
            nextIndicatorSprite.gameObject.SetActive(false);
        }
        else
        {
            if (!nextIndicatorSprite.gameObject.activeInHierarchy)
            {
                nextIndicatorSprite.gameObject.SetActive(true);
            }
            nextIndicatorSprite.sprite = indicatorSprites[nextIndicatorIndex];
        }
        // Below level 3 activeIndicatorIndex is negative, so there is no active indicator yet.
        if (activeIndicatorIndex >= 0)
        {
            if (!activeIndicatorSprite.gameObject.activeInHierarchy)
            {
                activeIndicatorSprite.gameObject.SetActive(true);
            }
            activeIndicatorSprite.sprite = indicatorSprites[activeIndicatorIndex];
        }
        else
        {
            activeIndicatorSprite.gameObject.SetActive(false);
        }
        // The next indicator rises 0.1 per level within its group: basePower 4 gives 5 % 4 = 1, so
        // y = 0.35, and basePower 6 gives 3, so y = 0.55.
        nextIndicatorSprite.transform.localPosition = new Vector3(0f, 0.25f + 0.1f * ((basePower + 1) % 4), 0.12f);
    }
}
