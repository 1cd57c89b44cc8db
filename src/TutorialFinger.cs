/*
 * Animates a tutorial finger that pops in from zero scale and then loops forever. Type 1 tilts it
 * between 50° and 0° on X, with each tween's completion starting the other. Type 2 disables
 * sideColliders and sweeps it from x -4.4 to 4.4. Any other type only scales it in.
 */
using UnityEngine;
using MovementEffects;

public class TutorialFinger : MonoBehaviour {

	public GameObject tutorialFinger;

	public GameObject sideColliders;

	public void SetUp (int type) {

		tutorialFinger.transform.localScale = Vector3.zero;
		LeanTween.scale (tutorialFinger, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutQuart);

		if (type == 1) {
			RotateFinger1 ();
		} else if (type == 2) {
			MoveFinger ();
		}
	}

	/// <summary>
	/// One full tilt cycle takes 1.75 s.
	/// </summary>
	void RotateFinger1 () {

		LeanTween.rotateX (tutorialFinger, 50f , 0.75f).setEase (LeanTweenType.easeOutQuint).setOnComplete( ()=>  RotateFinger2());
	}

	void RotateFinger2 () {
		LeanTween.rotateX (tutorialFinger, 0f, 1f).setEase (LeanTweenType.linear).setOnComplete( ()=> RotateFinger1());
	}

	void MoveFinger () {
		sideColliders.SetActive (false);
		tutorialFinger.transform.localEulerAngles = Vector3.zero;
		tutorialFinger.transform.position = new Vector3 (-4.4f, tutorialFinger.transform.position.y, tutorialFinger.transform.position.z);

		// The recursion snaps the finger back to -4.4 every 2 s, and the tilt fills only the first
		// 0.75 s of each sweep.
		LeanTween.moveX (tutorialFinger, 4.4f, 2f).setOnComplete( ()=> MoveFinger());
		LeanTween.rotateX (tutorialFinger, 50f , 0.75f).setEase (LeanTweenType.easeOutQuint);
	}
}
