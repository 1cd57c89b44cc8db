/*
 * A pooled projectile that hops toward a target block. The root transform moves straight to the
 * target in 0.6 s while a separate sequence drives the star sprite's world height up and down.
 * When the root move completes, SendRayAndHitBlock damages a block found just ahead, spawns
 * particles, plays "helperHit", hides the trails and schedules the return to "MainPool". Unlike
 * SonicBoom, the flight time does not depend on distance and the object is not turned toward the
 * target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

public class StarShot : MonoBehaviour {

	public GameObject starSprite;

	private Sequence<Transform,float> starSequence;
	private Effect<Transform,float> starEffect1;
	private Effect<Transform,float> starEffect2;

	private Sequence<Transform,Vector3> starMoveSequence;
	private Effect<Transform,Vector3> starMoveEffect;

	private bool isAlive = true;
	private float adjustedMovementTime = 0.1f;

	public GameObject helperParticles;
	SoundController soundC;
	Vector3 movementTarget;

	float rotationAngle;
	Ray ray;
	RaycastHit hit;
	float rotationMulti;
	int number;

	public GameObject[] trailGOs;

	public Color particleColor;

	// Use this for initialization
	void Awake () {

		// Random.Range sits inside RetrieveEnd, so the 2–4 unit lift above the target is chosen
		// when the end value is retrieved, not once in Awake.
		starEffect1 = new Effect<Transform, float> {
			Duration = 0.3f,
			RetrieveStart = (tform, last) => tform.position.y,
			RetrieveEnd = (tform) => movementTarget.y + Random.Range(2f, 4f),
			OnUpdate = (tform, val) => tform.position = new Vector3(tform.position.x, val, tform.position.z),
		};

		// SineOut on the rise and SineIn on the fall (see 329) make the star slow down near the
		// top of its arc.
		starEffect1.CalculatePercentDone =  MovementEffects.Extensions.Easing.SineOut;

		// The fall starts from wherever the rise ended and ends 0.5 below the target height.
		starEffect2 = new Effect<Transform, float> {
			Duration = 0.3f,
			RetrieveStart = (tform, last) => tform.position.y,
			RetrieveEnd = (tform) => movementTarget.y - 0.5f,
			OnUpdate = (tform, val) => tform.position = new Vector3(tform.position.x, val, tform.position.z),
		};

		starEffect2.CalculatePercentDone = MovementEffects.Extensions.Easing.SineIn;

		// The two height effects total 0.6 s to match starMoveEffect, so the star lands as the
		// move ends; changing one duration alone makes the landing and the hit check fall out of
		// step.
		starSequence = new Sequence<Transform, float> {
			Effects = new[] { starEffect1, starEffect2 },
			Reference = starSprite.transform,
			ContinueIf = (me) => me != null // Stop tracking if the object is destroyed
		};

		// Stuff for moving towards target
		starMoveEffect = new Effect<Transform, Vector3> {
			Duration = 0.6f,
			RetrieveStart = (tform, last) => tform.position,
			RetrieveEnd = (tform) => movementTarget,
			OnUpdate = (tform, val) => tform.position = val,
		};

		starMoveSequence = new Sequence<Transform, Vector3> {
			Effects = new[] { starMoveEffect },
			Reference = this.transform,
			ContinueIf = (me) => me != null // Stop tracking if the object is destroyed
		};

		// Only the root move's completion triggers the hit check, because the sprite sequence has
		// no OnComplete.
		starMoveSequence.OnComplete = (instance) => {
			SendRayAndHitBlock();
		}; 

		// ref. to sound controller
		soundC = GameObject.FindGameObjectWithTag ("SoundController").GetComponent<SoundController> ();

		// The spin speed is picked once per object in Awake, giving 375–600 °/s after the * 150 in
		// Update, with a random sign.
		rotationMulti = Random.Range (2.5f, 4f);

		if (Random.Range (0, 2) == 0) {
			rotationMulti = -rotationMulti;
		}
	}

	// Update is called once per frame
	void Update () {

		starSprite.transform.Rotate (new Vector3 (0f, 0f, rotationMulti * 150f) * Time.deltaTime);
	}

	void EnableThrust () {
	}

	/// <summary>
	/// number raises the damage in SendRayAndHitBlock, and resetting isAlive lets StartMoving run
	/// again on a reused instance.
	/// </summary>
	public void SetUp (Vector3 newTarget, int number) {

		this.number = number;
		isAlive = true;

		// target the lower middle of the block so that the star doesnt block the players view 
		movementTarget = newTarget - new Vector3(0f,0.3f,0.55f);

		StartMoving();

		for (int i = 0; i < trailGOs.Length; i++) {
			trailGOs [i].SetActive (true);
		}
	}

	void StartMoving () {
		try {

			if (isAlive) {
				// Both sequences start in the same call, so the arc and the move stay in step.
				starSprite.transform.Run (starSequence);
				this.transform.Run (starMoveSequence);
			}

		} catch (System.Exception ex) {
		}
	}

	 void SendRayAndHitBlock () {
	
		// This uses the same short +Z ray as SonicBoom, from 0.55 below the projectile with a
		// range of 1 unit.
		if (Physics.Raycast (transform.position + new Vector3(0f, -0.55f, 0f), new Vector3(0f, 0f, 1f), out hit, 1f) && hit.transform.tag == "Block") {
			isAlive = false;
			// Damage is 21 + 3 * number, so number 4 gives 33.
			hit.transform.GetComponent<Block>().GotHit(21 + number * 3);
		}

		PathologicalGames.PoolManager.Pools ["MainPool"].Spawn (helperParticles.transform, transform.position, Quaternion.identity).GetComponent<HitParticles>().SetParticleColors(particleColor);
		soundC.PlaySound ("helperHit");

		for (int i = 0; i < trailGOs.Length; i++) {
			trailGOs [i].SetActive (false);
		}

		Timing.RunCoroutine(DelayedDespawn());
	}

	IEnumerator<float> DelayedDespawn () {

		// The object is shifted 100 units along +Z, and the despawn waits a further 0.25 s.
		transform.position += new Vector3(0f, 0f, 100f);

		yield return MovementEffects.Timing.WaitForSeconds(.25f);

		PathologicalGames.PoolManager.Pools ["MainPool"].Despawn (transform);
	}
}
