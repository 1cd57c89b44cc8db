/*
 * A pooled projectile that flies in a straight line to a point just below and in front of a target
 * block, then damages a block if one is there. SetUp stores the target, turns the object toward
 * it, scales the flight time by distance and starts the sequence built in Awake. When the sequence
 * completes, SendRayAndHitBlock deals the hit, spawns particles, plays a sound and hides the
 * trails. DelayedDespawn then returns the object to "MainPool". Awake must run before SetUp,
 * because SetUp edits the effect that Awake creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

public class SonicBoom : MonoBehaviour {

	private Sequence<Transform,Vector3> shootSequence;
	private Effect<Transform,Vector3> shootEffect1;

	private bool isAlive = true;
	private float adjustedMovementTime = 0.1f;

	public GameObject helperParticles;
	public GameObject sonicSprite;
	SoundController soundC;
	Vector3 movementTarget;

	public float rotationMulti = 2f;
	float rotationAngle;
	Ray ray;
	RaycastHit hit;
	int number;

	public GameObject[] trailGOs;

	public Color particleColor;

	// Use this for initialization
	void Awake () {

		// RetrieveEnd reads the movementTarget field when it is called rather than capturing a
		// value here, so each SetUp's target is used without rebuilding the effect.
		shootEffect1 = new Effect<Transform, Vector3> {
			Duration = adjustedMovementTime,
			RetrieveStart = (tform, last) => tform.position,
			RetrieveEnd = (tform) => movementTarget,
			OnUpdate = (tform, val) => tform.position = val,
		};

		shootSequence = new Sequence<Transform, Vector3> {
			Effects = new[] { shootEffect1 },
			Reference = this.transform,
			ContinueIf = (me) => me != null // Stop tracking if the object is destroyed
		};
		
		// Completing the flight is the only thing in this class that triggers the hit check.
		shootSequence.OnComplete = (instance) => {

			SendRayAndHitBlock();
		}; 

		// ref. to sound controller
		soundC = GameObject.FindGameObjectWithTag ("SoundController").GetComponent<SoundController> ();

		// The integer Random.Range excludes its maximum, so this is a 50/50 flip of the spin
		// direction.
		if (UnityEngine.Random.Range (0, 2) == 0) {
			rotationMulti = -rotationMulti;
		}
	}

	// Update is called once per frame
	void Update () {

		// The spin is rotationMulti * 150 degrees per second about Z, which is 300 °/s with the
		// default of 2.
		sonicSprite.transform.Rotate (new Vector3 (0f, 0f, rotationMulti * 150f) * Time.deltaTime);
	}

	void EnableThrust () {
	}

	/// <summary>
	/// isAlive is reset because a previous hit on this pooled instance left it false, and
	/// StartMoving skips the run while it is false.
	/// </summary>
	public void SetUp (Vector3 newTarget, int number) {

		this.number = number;
		isAlive = true;

		// target the lower middle of the block so that the star doesnt block the players view 
		movementTarget = newTarget - new Vector3(0f,0.3f,0.55f);

		// chage rotation in movement direction:
		// if target is more left then player, chage rot normally
		if (newTarget.x <= transform.position.x) {
			// Vector3.Angle is unsigned, so it is negated for targets to the right. It measures
			// from world up to the XY direction from a point 1.5 above this object; a target level
			// with that point gives 90 on the left and -90 on the right.
			transform.localEulerAngles = new Vector3(0f, 0f, Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0f) - new Vector3(transform.position.x, transform.position.y + 1.5f, 0f), Vector3.up));
		} else {
			// reverse rotation
			transform.localEulerAngles = new Vector3(0f, 0f, (Vector3.Angle(new Vector3(newTarget.x, newTarget.y, 0f) - new Vector3(transform.position.x, transform.position.y + 1.5f, 0f), Vector3.up)) * (-1f));

		}


		//Adjust Movement Speed
		adjustedMovementTime = (Vector3.Distance (newTarget, transform.position)) * 0.1337f * 0.3f;
		// The duration is 0.04011 s per unit of distance, so the speed stays constant: a target 10
		// units away takes about 0.40 s.
		shootEffect1.Duration = adjustedMovementTime;

		shootSequence.Effects = new[] { shootEffect1 };

		StartMoving();

		for (int i = 0; i < trailGOs.Length; i++) {
			trailGOs [i].SetActive (true);
		}
	}

	void StartMoving () {
		try {
			if (isAlive) {
				this.transform.Run (shootSequence);
           	}
		} catch (System.Exception ex) {
		}
	}

	 void SendRayAndHitBlock () {
	
		// This counts a hit only if an object tagged "Block" lies within 1 unit along +Z from a
		// point 0.55 below the projectile.
		if (Physics.Raycast (transform.position + new Vector3(0f, -0.55f, 0f), new Vector3(0f, 0f, 1f), out hit, 1f) && hit.transform.tag == "Block") {
			isAlive = false;
			// Damage is 33 + 3 * number, so number 2 gives 39.
			hit.transform.GetComponent<Block>().GotHit(33 + number * 3);
		}

		// The particles, the sound and hiding the trails happen whether or not a block was hit.
		PathologicalGames.PoolManager.Pools ["MainPool"].Spawn (helperParticles.transform, transform.position, Quaternion.identity).GetComponent<HitParticles>().SetParticleColors(particleColor);
		soundC.PlaySound ("helperHit");

		for (int i = 0; i < trailGOs.Length; i++) {
			trailGOs [i].SetActive (false);
		}

		Timing.RunCoroutine(DelayedDespawn());
	}

	IEnumerator<float> DelayedDespawn () {

		// The object is shifted 100 units along +Z and is returned to the pool only after the 0.25
		// s wait.
		transform.position += new Vector3(0f, 0f, 100f);

		yield return MovementEffects.Timing.WaitForSeconds(.25f);

		PathologicalGames.PoolManager.Pools ["MainPool"].Despawn (transform);

	}
}
