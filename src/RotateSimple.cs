/*
 * Each enable flips the stored spin direction with even odds; Update then spins at speed degrees
 * per second.
 */
using UnityEngine;

public class RotateSimple : MonoBehaviour {

	public float speed;

	void OnEnable()
	{
		if(Random.Range(0,2) == 0)
		{
			speed = -speed;
		}
	}

	void Update()
	{
		if(gameObject.activeInHierarchy)
		{
			transform.Rotate(0,0,speed * Time.deltaTime );
		}
	}
}
