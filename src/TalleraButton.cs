/*
 * Runs whatever UnityEvent listeners are assigned when Action is called.
 */
using UnityEngine;

using UnityEngine.Events;

public class TalleraButton : MonoBehaviour {
	public UnityEvent myUnityEvent;

	void Awake(){
		// Makes sure Action has an event to invoke when none was set.
		if (myUnityEvent == null) {
			myUnityEvent = new UnityEvent ();
		}
	}

	public void Action(){
		myUnityEvent.Invoke ();
	}
}
