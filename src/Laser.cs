/*
 * A helper laser beam. SetUp aims it at the target and sizes it, then starts two sequences that
 * run in parallel: one stretches the beam's length, and the other flares its width and collapses
 * it. When the length finishes, it raycasts for a block to damage, and the beam returns to the
 * pool 0.2 s later. Gems the beam touches are hit while the game is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using PathologicalGames;

public class Laser : MonoBehaviour {
	private int number;
	public GameObject laserSprite;
	public GameObject hitParticles;
	bool isAlive = true;

	public Transform hitChecker;

	/// <summary>
	/// laserSequence grows the length and then checks for a hit; laserSequence2 only animates the
	/// width.
	/// </summary>
	Sequence<Transform, float> laserSequence, laserSequence2;
    Effect<Transform, float> laserEffect1, laserEffect2, laserEffect3;

	public GameObject helperParticles;
	SoundController soundC;

	Vector3 movementTarget;
	float rotationAngle;
	Ray ray;
	RaycastHit hit;

	private float finalLenght;

	void Awake()
	{
		// The y scale eases from 0 to finalLenght. On completion, impact particles spawn at
		// hitChecker before SendRayAndHitBlock runs.
		laserEffect1 = new Effect<Transform, float>()
        {
            Duration = 0.25f,
            CalculatePercentDone = MovementEffects.Extensions.Easing.Pow5Out, // CalculatePercentDone can be any Func that takes a percent (float) between 0f - 1f 
            RetrieveStart = delegate (Transform tform, float last) { return 0f; },
			RetrieveEnd = delegate (Transform tform) { return finalLenght; }, // This is called every frame to get the updated end value
            OnUpdate = delegate (Transform tform, float val) { tform.localScale = new Vector3(tform.localScale.x, val, 1f); },
			OnDone = delegate (Transform tform) { EnableHitParticles(); }
        };

		// The x scale springs from 0.1 to 0.5 + number * 0.5, so number 2 gives 1.5. laserEffect3
		// then shrinks that width to 0 in 0.1 s.
		laserEffect2 = new Effect<Transform, float>()
        {
            Duration = 0.25f,
            CalculatePercentDone = MovementEffects.Extensions.Easing.ElasticOut, // CalculatePercentDone can be any Func that takes a percent (float) between 0f - 1f 
            RetrieveStart = delegate (Transform tform, float last) {return 0.1f;},
            RetrieveEnd = delegate (Transform tform) { return 0.5f + (number * 0.5f); }, // This is called every frame to get the updated end value
            OnUpdate = delegate (Transform tform, float val) { tform.localScale = new Vector3(val, tform.localScale.y, 1f); },
        };

		laserEffect3 = new Effect<Transform, float>()
        {
            Duration = 0.1f,
            CalculatePercentDone = MovementEffects.Extensions.Easing.Pow4Out, // CalculatePercentDone can be any Func that takes a percent (float) between 0f - 1f 
			RetrieveStart = delegate (Transform tform, float last) {return tform.localScale.x;},
            RetrieveEnd = delegate (Transform tform) { return 0f; }, // This is called every frame to get the updated end value
            OnUpdate = delegate (Transform tform, float val) { tform.localScale = new Vector3(val, tform.localScale.y, 1f); },
        };

		// ContinueIf stops the run once the referenced transform has been destroyed.
		laserSequence = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[] { laserEffect1 },
            Reference = transform,
            ContinueIf = delegate (Transform me) { return me != null; }
        };

		laserSequence.OnComplete = delegate (Transform instance) { SendRayAndHitBlock(); };

		laserSequence2 = new Sequence<Transform, float>
        {
            Effects = new Effect<Transform, float>[] { laserEffect2, laserEffect3 },
            Reference = transform,
            ContinueIf = delegate (Transform me) { return me != null; }
        };


		soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}

	void EnableHitParticles()
	{
		PoolManager.Pools["MainPool"].Spawn(hitParticles.transform, hitChecker.position, Quaternion.identity);
	}

	/// <summary>
	/// Must run after Awake, because it starts the sequences built there; it also resets isAlive
	/// for the reused instance.
	/// </summary>
	public void SetUp(Vector3 newTarget, int number)
	{
		this.number = number;
		isAlive = true;

		// Vector3.Angle is unsigned (0 to 180), so the branch picks the sign. A target level with
		// the laser and to the right measures 90 and becomes -90, which turns the beam clockwise
		// from up.
		if(newTarget.x <= transform.position.x)
		{
        	transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0) - new Vector3(transform.position.x, transform.position.y, 0), Vector3.up));
		}
		else
		{
        	transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0) - new Vector3(transform.position.x, transform.position.y, 0), Vector3.up) * -1);
		}

		// The length is in scale units: a flat distance of 8.2 gives a y scale of 2.
		finalLenght = Vector3.Distance(new Vector3(transform.position.x, transform.position.y, 0), new Vector3(newTarget.x, newTarget.y, 0))/4.1f;

		movementTarget = newTarget - new Vector3(0f, 0.2f, 0.55f);
		StartMoving();
	}

	void StartMoving()
	{
        try
        {
			// isAlive stays false after a block hit until the next SetUp, so a repeat call does
			// not replay the beam.
			if(isAlive == true)
			{
				Movement.Run(transform, laserSequence, null);
				Movement.Run(transform, laserSequence2, null);
			}
        }
        catch (System.Exception)
        {
            //laser got reset already
        }
	}

	void SendRayAndHitBlock()
	{
        // Probes along +z for up to 10 units from hitChecker; anything not tagged Block is
        // ignored.
        if (Physics.Raycast(hitChecker.position, new Vector3(0,0,1), out hit, 10))
        {
            if (hit.transform.tag == "Block")
            {
				isAlive = false;
				// Damage grows with number: number 2 deals 15 + 6 = 21.
				hit.transform.GetComponent<Block>().GotHit(15 + (number * 3));
				PoolManager.Pools["MainPool"].Spawn(helperParticles.transform, transform.position, Quaternion.identity);
				soundC.PlaySound("helperHit");
            }
        }

		// The despawn is scheduled whether or not a block was hit.
		Timing.RunCoroutine(WaitAndDespawn());
	}

	IEnumerator<float> WaitAndDespawn()
	{
		yield return Timing.WaitForSeconds(0.2f);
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
