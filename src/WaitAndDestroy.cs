/*
 * Returns a pooled object to "MainPool" waitTime seconds after each spawn, tagging the coroutine
 * with the object's name so that an earlier despawn kills it.
 */
using UnityEngine;
using System.Collections;
using MovementEffects;

public class WaitAndDestroy : MonoBehaviour {

	public float waitTime = 1f;

	void OnSpawned () {
		Timing.RunCoroutine (WaitAndDespawn(), Segment.Update, gameObject.name);
	}

	void Start () {
	}

	void OnDespawned () {
		MovementEffects.Timing.KillCoroutines(gameObject.name);
	}

	System.Collections.Generic.IEnumerator<float> WaitAndDespawn () {

		yield return MovementEffects.Timing.WaitForSeconds(waitTime);

		PathologicalGames.PoolManager.Pools ["MainPool"].Despawn (transform);

	}
}
