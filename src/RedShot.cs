/*
 * A helper shot. SetUp aims it and times a straight flight to the target that grows with distance.
 * On arrival it raycasts for a block to damage, spawns colored hit particles, plays a sound and
 * hides its trails. It is then moved aside and returned to the pool after 0.25 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using PathologicalGames;
using Stores;

public class RedShot : MonoBehaviour {
	Sequence<Transform, Vector3> shootSequence;
    Effect<Transform, Vector3> shootEffect1;

	public GameObject helperParticles;
	SoundController soundC;

	Vector3 movementTarget;
	float rotationAngle;
	Ray ray;
	RaycastHit hit;
	bool isAlive = true;
	float adjustedMovementTime = 0.1f;

	int number;
	public GameObject[] trailGOs;
	public Color particleColor;

	void Awake()
	{
		// RetrieveEnd reads movementTarget, so SetUp assigns it before StartMoving runs the
		// sequence.
		shootEffect1 = new Effect<Transform, Vector3>()
        {
            Duration = adjustedMovementTime,
            RetrieveStart = delegate (Transform tform, Vector3 last) { return tform.position; },
            RetrieveEnd = delegate (Transform tform) { return movementTarget; }, // This is called every frame to get the updated end value
            OnUpdate = delegate (Transform tform, Vector3 val) { tform.position = val; },
        };

		shootSequence = new Sequence<Transform, Vector3>
        {
            Effects = new Effect<Transform, Vector3>[] { shootEffect1},
            Reference = transform,
            ContinueIf = delegate (Transform me) { return me != null; }
        };

		// SendRayAndHitBlock runs once the whole flight completes.
		shootSequence.OnComplete = delegate (Transform instance) { SendRayAndHitBlock(); };

		soundC = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}

	void Update()
	{
	}

	void EnableThrust()
	{
	}

	public void SetUp(Vector3 newTarget, int number)
	{
		this.number = number;
		isAlive = true;
		// The stop point sits 0.3 below the target and 0.55 lower on z, which places the later
		// 1-unit +z raycast in front of the block.
		movementTarget = newTarget - new Vector3(0f, 0.3f, 0.55f);

		// Vector3.Angle is unsigned, so a target to the right gets a negated angle and a clockwise
		// turn.
		if(newTarget.x <= transform.position.x)
		{
        	transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0) - new Vector3(transform.position.x, transform.position.y, 0), Vector3.up));
		}
		else
		{
        	transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0) - new Vector3(transform.position.x, transform.position.y, 0), Vector3.up) * -1);
		}

		// The flight time scales with distance: 10 units gives 10 * 0.1337 * 0.3, about 0.40 s.
		adjustedMovementTime = Vector3.Distance(newTarget, transform.position) * 0.1337f * 0.3f;
		shootEffect1.Duration = adjustedMovementTime;
		// The sequence's effect array is rebuilt so that the run uses the retimed effect.
		shootSequence.Effects = new Effect<Transform, Vector3>[] { shootEffect1};
		// The trails are turned back on for each reuse; SendRayAndHitBlock turns them off.
		for(int x=0; x<trailGOs.Length; x++)
		{
			trailGOs[x].SetActive(true);
		}
		StartMoving();
	}

	void StartMoving()
	{
        try
        {
			if(isAlive == true)
			{
				Movement.Run(transform, shootSequence, null);
			}
        }
        catch (System.Exception)
        {
            //shot got reset already
        }
	}

	void SendRayAndHitBlock()
	{
        // Probes 1 unit along +z from 0.55 below the shot's position.
        if (Physics.Raycast(transform.position + new Vector3(0f, -0.55f, 0f), new Vector3(0,0,1), out hit, 1))
        {
            if (hit.transform.tag == "Block")
            {
				isAlive = false;
				// Damage grows with number: number 1 deals 27.
				hit.transform.GetComponent<Block>().GotHit(24 + (number * 3));
            }
        }
		// Particles, sound and trail shutdown happen whether or not a block was hit.
		HitParticles hp = PoolManager.Pools["MainPool"].Spawn(helperParticles.transform, transform.position, Quaternion.identity).GetComponent<HitParticles>();
		hp.SetParticleColors(particleColor);
		soundC.PlaySound("helperHit");
		for(int x=0; x<trailGOs.Length; x++)
		{
			trailGOs[x].SetActive(false);
		}
		Timing.RunCoroutine(DelayedDespawn());
	}

	IEnumerator<float> DelayedDespawn()
	{
		// The shot jumps 100 units up and along z before the wait, then the pool takes it back.
		transform.position += new Vector3(0, 100f, 100f);
		yield return Timing.WaitForSeconds(0.25f);
		PoolManager.Pools["MainPool"].Despawn(transform);
	}
}
