/*
 * Lets a caller trigger whatever listeners the Inspector assigned to myUnityEvent by calling
 * Action.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {


	public UnityEngine.Events.UnityEvent myUnityEvent;

	// Use this for initialization
	void Awake () {
		if (myUnityEvent == null) {
			myUnityEvent = new UnityEngine.Events.UnityEvent();
		}
	}

	public void Action() {
		myUnityEvent.Invoke();
	}
}
