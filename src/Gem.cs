/*
 * Animates a pooled gem pickup and reports it to the game controller once collected. On each spawn
 * the gem bounces to a random resting point while sliding sideways to that point's x, and becomes
 * hittable only when the slide ends. A hit, or a timed auto-collect when the tutorial is off,
 * plays a sound, lifts the gem, flies it to the gem counter, adds one gem and returns the object
 * to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

public class Gem : MonoBehaviour
{
    GameController gameC;
    SoundController soundC;
    /// <summary>
    /// A rise then a fall, each .15 s, so the bounce lasts as long as the .3 s sideways slide that
    /// runs alongside it.
    /// </summary>
    Sequence<Transform, float> gemSpawnSequence;
    Effect<Transform, float> gemSpawnEffect1;
    Effect<Transform, float> gemSpawnEffect2;
    Effect<Transform, float> gemMoveXEffect;

    Sequence<Transform, Vector3> gemCollectSequence;
    Effect<Transform, Vector3> gemCollectEffect1;
    Effect<Transform, Vector3> gemCollectEffect2;

    Vector3 movementTarget;
    Vector3 gemCountTarget;
    public GameObject shadow;
    bool canBeHit = false;
    // Counts this gem's lives in the pool, so a timer from an earlier life leaves the new one be.
    int spawnNumber = 0;

    Collider thisCollider;

    private void Awake()
    {
        gameC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();

        thisCollider = GetComponent<BoxCollider>();

        // Rises by a random 1.5 to 4 units from the current height; only y is written, so the
        // concurrent slide keeps control of x.
        gemSpawnEffect1 = new Effect<Transform, float>
        {
            CalculatePercentDone = Extensions.Easing.SineOut,
            Duration = .15f,
            RetrieveStart = (tform, last) => transform.position.y,
            RetrieveEnd = (tform) => transform.position.y + Random.Range(1.5f, 4),
            OnUpdate = (tform, val) => tform.position = new Vector3(tform.position.x, val, tform.position.z),

        };

        // Falls from wherever the rise stopped to the resting height picked in OnSpawned.
        gemSpawnEffect2 = new Effect<Transform, float>
        {
            CalculatePercentDone = Extensions.Easing.SineIn,
            Duration = .15f,
            RetrieveStart = (tform, last) => transform.position.y,
            RetrieveEnd = (tform) => movementTarget.y,
            OnUpdate = (tform, val) => tform.position = new Vector3(tform.position.x, val, tform.position.z),

        };

        gemSpawnSequence = new Sequence<Transform, float>
        {
            Effects = new[]
            {
                gemSpawnEffect1,
                gemSpawnEffect2
            },
            Reference = transform,
            ContinueIf = me => me != null
        };

        // Its end calls EnableShadow, which is what makes the gem collectable.
        gemMoveXEffect = new Effect<Transform, float>
        {
            Duration = .3f,
            RetrieveStart = (tform, last) => transform.position.x,
            RetrieveEnd = (tform) => movementTarget.x,
            OnUpdate = (tform, val) => tform.position = new Vector3(val, tform.position.y, tform.position.z),
            OnDone = (tform) => EnableShadow()
        };



        gemCollectEffect1 = new Effect<Transform, Vector3>
        {
            CalculatePercentDone = Extensions.Easing.Pow3Out,
            Duration = .2f,
            RetrieveStart = (tform, last) => transform.position,
            RetrieveEnd = (tform) => transform.position + new Vector3(0f,1.5f,0f),
            OnUpdate = (tform, val) => tform.position = val
        };


        gemCollectEffect2 = new Effect<Transform, Vector3>
        {
            CalculatePercentDone = Extensions.Easing.Pow4In,
            Duration = .15f,
            RetrieveStart = (tform, last) => transform.position,
            RetrieveEnd = (tform) => gemCountTarget,
            OnUpdate = (tform, val) => tform.position = val
        };

        // Counting and despawning happen only after both collect steps finish.
        gemCollectSequence = new Sequence<Transform, Vector3>
        {
            Effects = new[]
            {
                gemCollectEffect1,
                gemCollectEffect2
            },
            Reference = transform,
            ContinueIf = me => me != null,
            OnComplete = instance => DestroyGem()
        };
    }


    /// <summary>
    /// Pool callback run on every spawn, so per-life state is reset here rather than in Awake.
    /// </summary>
    void OnSpawned()
    {
        gemCountTarget = GameObject.FindGameObjectWithTag("GemCount").transform.position;
        canBeHit = false;
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -1.5f);
        // Resting point has x in -4.6..4.6 and y in -5..-4, for example (2, -4.5, -1.5).
        movementTarget = new Vector3(Random.Range(-4.6f, 4.6f), Random.Range(-4f, -5f), -1.5f);
        Movement.Run(transform, gemSpawnSequence);
        Movement.Run(transform, gemMoveXEffect);

        // The coroutine gets this life's number; if the gem is collected and respawned before the
        // timer fires, the numbers differ and the old timer does nothing.
        spawnNumber++;
        if (!GameController.showTutorial)
            Timing.RunCoroutine(GemAutoCollect(spawnNumber));
    }

    void EnableShadow()
    {
        // Depth follows height: at y = -4, z is -3 + 1.5 * 0.1 = -2.85; at y = -5 it is -2.95.
        transform.position = new Vector3(transform.position.x, transform.position.y, -3f + (transform.position.y+5.5f)*0.1f);
        thisCollider.enabled = true;
        shadow.SetActive(true);
        canBeHit = true;
    }
    public void GotHit()
    {
        // The flag is cleared at once, so a second hit or the auto-collect timer during the
        // collect flight is ignored and each life counts once.
        if (canBeHit)
        {
            soundC.PlaySound("gemCollect");

            thisCollider.enabled = false;
            canBeHit = false;
            shadow.SetActive(false);

            Movement.Run(transform, gemCollectSequence);
        }
    }

    /// <summary>
    /// Collects the gem 4.5 to 5.5 seconds after spawn, only if it is still resting in the same
    /// life.
    /// </summary>
    IEnumerator<float> GemAutoCollect(int spawn)
    {
        yield return Timing.WaitForSeconds(Random.Range(4.5f, 5.5f));

        if (canBeHit && spawn == spawnNumber)
            GotHit();

    }

    void DestroyGem()
    {
        gameC.GemCollected(1);
        PoolManager.Pools["MainPool"].Despawn(transform);
    }
}
