/*
 * On each enable, pops the object from zero scale to full in 0.18 s and spins it at speed degrees
 * per second. After 5 s it allows button clicks again and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rotate : MonoBehaviour {

	public float speed;

	void OnEnable()
	{
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject,Vector3.one,0.18f).setEase(LeanTweenType.easeOutExpo);
		StartCoroutine("DelayedInactive");
	}

	void Update()
	{
		if(gameObject.activeInHierarchy)
		{
			transform.Rotate(0,0,speed * Time.deltaTime );
		}
	}

	IEnumerator DelayedInactive()
	{
		yield return new WaitForSeconds(5);
		// Clicks are re-enabled just before the object deactivates.
		GameController.canClickButtons = true;
		gameObject.SetActive(false);
	}
}
