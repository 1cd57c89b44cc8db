/*
 * Spins two wheels about z in opposite directions, independent of frame rate.
 */
using UnityEngine;

public class MiniWheel : MonoBehaviour {
	public GameObject miniWheel1;
	public GameObject miniWheel2;

	void Update()
	{
		miniWheel1.transform.Rotate(0,0,200 * Time.deltaTime );
		miniWheel2.transform.Rotate(0,0,-350 * Time.deltaTime );
	}
}
