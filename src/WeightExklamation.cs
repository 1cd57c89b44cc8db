/*
 * On each spawn from the pool, grows the object from zero to full size on X and Y over 0.7 s with
 * an elastic overshoot, then reparents it under the "MainPool" transform and despawns it.
 */
using UnityEngine;
using MovementEffects;

public class WeightExklamation : MonoBehaviour {

	private Effect<Transform,float> spawnEffect;
	private Sequence<Transform,float> spawnSequence;

	// Use this for initialization
	void Awake () {

		// Start and end are fixed at 0 and 1 rather than read from the transform, so every run
		// grows from nothing whatever the current scale, and Z stays 1.
		spawnEffect = new Effect<Transform, float> {
			Duration = 0.7f,
			RetrieveStart = (tform, last) => 0f,
			RetrieveEnd = (tform) => 1f,
			OnUpdate = (tform, val) => tform.localScale = new Vector3(val, val, 1f),
			OnDone = (tform) => { 
				transform.parent = PathologicalGames.PoolManager.Pools["MainPool"].transform;
				PathologicalGames.PoolManager.Pools["MainPool"].Despawn(transform);
			}
		};

		spawnEffect.CalculatePercentDone =  MovementEffects.Extensions.Easing.ElasticOut;

		spawnSequence = new Sequence<Transform, float> {
			Effects = new[] { spawnEffect },
			Reference = this.transform,
			ContinueIf = (me) => me != null // Stop tracking if the object is destroyed
		};

	}

	void OnSpawned () {
		transform.localScale = Vector3.zero;
		transform.Run (spawnSequence);
	}
}
