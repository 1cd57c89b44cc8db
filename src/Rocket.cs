/*
 * A helper rocket. It first rises 1.5 units with a random sideways drift and switches on its
 * thrust, then accelerates to the target over a time that grows with distance. On arrival it
 * raycasts for a block to damage, spawns particles tinted by number, plays a sound and despawns at
 * once. Gems it touches are hit while the game is running.
 */
using UnityEngine;
using MovementEffects;
using PathologicalGames;
using Stores;

public class Rocket : MonoBehaviour {
	public GameObject rocketSprite;
	public GameObject rocketThrust;
	Sequence<Transform, Vector3> rocketSequence;
    Effect<Transform, Vector3> rocketEffect1, rocketEffect2;

	public GameObject helperParticles;
	SoundController soundC;

	Vector3 movementTarget;
	float rotationAngle;
	Ray ray;
	RaycastHit hit;
	bool isAlive = true;
	float adjustedMovementTime = 0.1f;

	int number;
	public Color[] particleColors;


	void Awake()
	{
		// The lift eases out over 0.35 s to a point 1.5 above, with x drifting by up to 1 unit
		// either way; OnDone shows the thrust for the second leg.
		rocketEffect1 = new Effect<Transform, Vector3>()
        {
            Duration = 0.35f,
            CalculatePercentDone = Extensions.Easing.Pow4Out, // CalculatePercentDone can be any Func that takes a percent (float) between 0f - 1f 
            RetrieveStart = delegate (Transform tform, Vector3 last) { return tform.transform.localPosition; },
            RetrieveEnd = delegate (Transform tform) { return tform.transform.localPosition + new Vector3(Random.Range(-1f, 1f), 1.5f, 0); }, // This is called every frame to get the updated end value
            OnUpdate = delegate (Transform tform, Vector3 val) { tform.localPosition = val; },
			OnDone = delegate (Transform tform) { EnableThrust(); }
        };
		// The Duration set here holds the initial 0.1; SetUp overwrites it before each flight.
		rocketEffect2 = new Effect<Transform, Vector3>()
        {
            Duration = adjustedMovementTime,
            CalculatePercentDone = Extensions.Easing.SineIn, // CalculatePercentDone can be any Func that takes a percent (float) between 0f - 1f 
            RetrieveStart = delegate (Transform tform, Vector3 last) { return tform.transform.position; },
            RetrieveEnd = delegate (Transform tform) { return movementTarget; }, // This is called every frame to get the updated end value
            OnUpdate = delegate (Transform tform, Vector3 val) { tform.position = val; },
        };

		rocketSequence = new Sequence<Transform, Vector3>
        {
            Effects = new Effect<Transform, Vector3>[] { rocketEffect1, rocketEffect2},
            Reference = transform,
            ContinueIf = delegate (Transform me) { return me != null; }
        };

		rocketSequence.OnComplete = delegate (Transform instance) { SendRayAndHitBlock(); };

		soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}

	/// <summary>
	/// Hides the thrust on each spawn so that it appears only after the lift.
	/// </summary>
	void OnSpawned()
	{
		rocketThrust.SetActive(false);
	}

	void EnableThrust()
	{
		rocketThrust.SetActive(true);
	}

	public void SetUp(Vector3 newTarget, int number)
	{
		this.number = number;
		isAlive = true;

		// The angle is measured from the point 1.5 above the rocket, where the lift ends, so the
		// aim matches the second leg. A target on the right gets a negated angle.
		if(newTarget.x <= transform.position.x)
		{
        	transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0) - new Vector3(transform.position.x, transform.position.y + 1.5f, 0), Vector3.up));
		}
		else
		{
        	transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0) - new Vector3(transform.position.x, transform.position.y + 1.5f, 0), Vector3.up) * -1);
		}

		movementTarget = newTarget - new Vector3(0f, 0.3f, 0.55f);
		// The flight time grows with distance: 10 units gives 10 * 0.1337 * 0.4, about 0.53 s.
		adjustedMovementTime = Vector3.Distance(newTarget, transform.position) * 0.1337f * 0.4f;
		rocketEffect2.Duration = adjustedMovementTime;
		// The array is rebuilt so that the run uses the retimed second effect.
		rocketSequence.Effects = new Effect<Transform, Vector3>[] { rocketEffect1, rocketEffect2 };
		StartMoving();
	}

	void StartMoving()
	{
        try
        {
			// isAlive is false after a block hit until SetUp resets it.
			if(isAlive == true)
			{
				Movement.Run(transform, rocketSequence, null);
			}
        }
        catch (System.Exception)
        {
            //rocket got reset already
        }
	}

	void SendRayAndHitBlock()
	{
        // Probes 1 unit along +z from 0.55 below the rocket.
        if (Physics.Raycast(transform.position + new Vector3(0f, -0.55f, 0f), new Vector3(0,0,1), out hit, 1))
        {
            if (hit.transform.tag == "Block")
            {
				isAlive = false;
				// Damage grows with number: number 2 deals 12.
				hit.transform.GetComponent<Block>().GotHit(6 + (number * 3));
            }
        }
		HitParticles hp = PoolManager.Pools["MainPool"].Spawn(helperParticles.transform, transform.position, Quaternion.identity).GetComponent<HitParticles>();
		// number indexes particleColors, so it must be below that array's length.
		hp.SetParticleColors(particleColors[number]);
		soundC.PlaySound("helperHit");
		// Unlike the shot and the laser, the rocket despawns at once, with no delay.
		PoolManager.Pools["MainPool"].Despawn(transform);
	}
    void OnTriggerEnter(Collider other)
    {
		// Gems are hit only while the game is not over.
		if(GameController.gameOver == false)
		{
			if (other.transform.tag == "Gem")
			{
				other.transform.GetComponent<Gem>().GotHit();
			}
		}
    }
}
