/*
 * Drives a pooled helper ball that travels straight, hops as it goes and deals 3 damage to the
 * first block it touches. SetUp fixes a unit direction toward a target; Update moves it at 3.5
 * units per second and returns it to the pool once it rises above y = 0. A low hop of .3 on the
 * sprite and a shadow swing to local x -.20 are restarted from the shadow sequence's completion
 * callback while isAlive holds. A block hit leaves coloured particles and despawns the ball; a gem
 * hit collects the gem and the ball keeps going.
 */
using MovementEffects;
using PathologicalGames;
using UnityEngine;

public class Helper2 : MonoBehaviour {

    public GameObject ballSprite;
    public GameObject ballShadow;
    Sequence<Transform, float> jumpSequence;
    Effect<Transform, float> jumpEffect1;
    Effect<Transform, float> jumpEffect2;

    Sequence<Transform, Vector3> shadowSequence;
    Effect<Transform, Vector3> shadowEffect1;
    Effect<Transform, Vector3> shadowEffect2;

    public GameObject helperParticles;

    bool movingLeft;
    bool isAlive = true;

    SoundController soundC;

    Vector3 movementVector;

    public Color particleColor;


    private void Awake()
    {
        // The sprite rises .3 in local y over .14 s and jumpEffect2 brings it back, so one hop
        // takes .28 s.
        jumpEffect1 = new Effect<Transform, float>
        {
            CalculatePercentDone = Extensions.Easing.SineOut,
            Duration = .14f,
            RetrieveStart = (tform, last) => 0f,
            RetrieveEnd = (tform) => .3f,
            OnUpdate = (tform, val) => tform.localPosition = new Vector3(0f, val, 0f)
        };
        jumpEffect2 = new Effect<Transform, float>
        {
            CalculatePercentDone = Extensions.Easing.SineIn,
            Duration = .14f,
            RetrieveStart = (tform, last) => .3f,
            RetrieveEnd = (tform) => 0f,
            OnUpdate = (tform, val) => tform.localPosition = new Vector3(0f, val, 0f)
        };
        // Checking isAlive lets a running hop stop once the ball has hit something or left the
        // field.
        jumpSequence = new Sequence<Transform, float>
        {
            Effects = new[]
            {
                jumpEffect1,
                jumpEffect2
            },
            Reference = transform,
            ContinueIf = me => me != null && isAlive
        };

        // The shadow, at local y -.25, swings out to x -.20 while the sprite rises and back to
        // -.06 as it falls.
        shadowEffect1 = new Effect<Transform, Vector3>
        {
            CalculatePercentDone = Extensions.Easing.SineOut,
            Duration = .14f,
            RetrieveStart = (tform, last) => new Vector3(-.06f, -.25f, 5f),
            RetrieveEnd = (tform) => new Vector3(-.20f, -.25f, 5f),
            OnUpdate = (tform, val) => tform.localPosition = val
        };
        shadowEffect2 = new Effect<Transform, Vector3>
        {
            CalculatePercentDone = Extensions.Easing.SineIn,
            Duration = .14f,
            RetrieveStart = (tform, last) => new Vector3(-.20f, -.25f, 5f),
            RetrieveEnd = (tform) => new Vector3(-.06f, -.25f, 5f),
            OnUpdate = (tform, val) => tform.localPosition = val
        };
        // Restarting here makes the hop loop, once per shadow cycle, so sprite and shadow start
        // each hop together.
        shadowSequence = new Sequence<Transform, Vector3>
        {
            Effects = new[]
            {
                shadowEffect1,
                shadowEffect2
            },
            Reference = transform,
            ContinueIf = me => me != null && isAlive,
            OnComplete = instance => StartMoving()
        };

        soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
    }

    /// <summary>
    /// Every despawn path clears isAlive, so it must be set again before the hop loop starts.
    /// </summary>
    void OnSpawned()
    {
        isAlive = true;
        StartMoving();
    }

    private void Update()
    {
        // Translate works in local space by default; movementVector is zero until SetUp is called.
        transform.Translate(movementVector * 3.5f * Time.deltaTime);
        
        if (transform.position.y > 0)
        {
            isAlive = false;
            PoolManager.Pools["MainPool"].Despawn(transform);
        }
    }

    public void SetUp(bool movingLeft,Vector3 newTarget)
    {
        this.movingLeft = movingLeft;
        // Normalizing keeps the speed fixed whatever the distance: from (0, -5, 0) to (-4, -2, 0)
        // the direction is (-0.8, 0.6, 0).
        movementVector = (newTarget - transform.position).normalized;
    }

    void StartMoving()
    {
        try
        {
            if (isAlive)
            {
                Movement.Run(ballSprite.transform, jumpSequence);
                Movement.Run(ballShadow.transform, shadowSequence);
            }
        }
        catch (System.Exception)
        {
        }
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // After game over, touches are ignored and the ball keeps moving until it leaves the top.
        if (!GameController.gameOver)
        {
            if (other.transform.tag == "Block")
            {
                soundC.PlaySound("helperHit");
                // Cleared before despawning so the shadow callback does not start another hop.
                isAlive = false;

                other.transform.GetComponent<Block>().GotHit(3);

                PoolManager.Pools["MainPool"].Spawn(helperParticles.transform, transform.position, Quaternion.identity).GetComponent<HitParticles>().SetParticleColors(particleColor);
                PoolManager.Pools["MainPool"].Despawn(transform);
            }
            else if (other.transform.tag == "Gem")
            {
                other.GetComponent<Gem>().GotHit();
            }
        }

    }
}
