/*
 * A central sound player that other objects find by the "SoundController" tag, as SonicBoom and
 * StarShot do. PlaySound maps a name to an AudioSource and, for most names, picks a random pitch
 * in a small range before playing, so repeats vary. Unmatched names play nothing. The remaining
 * methods pick a bonus-wheel clip by reward size, set pitch in semitone steps, or stop the
 * counting sound.
 */
using UnityEngine;
using MovementEffects;
using TMPro;

public class SoundController : MonoBehaviour {

	public AudioSource hit;
	public AudioSource powerHit;
	public AudioSource powerEffect;
	public AudioSource helperHit;
	public AudioSource gemCollect;
	public AudioSource crush;
	public AudioSource upgrade;
	public AudioSource levelUp;
	public AudioSource clearBonus;
	public AudioSource countSound;
	public AudioSource weightLevelUp;
	public AudioSource dropAlert;
	public AudioSource gameOver;
	public AudioSource startGame;
	public AudioSource button;
	public AudioSource positive;
	public AudioSource activatePower;
	public AudioSource deactivatePower;

	public AudioSource[] bonusWheelSounds;

	/// <summary>
	/// Pitch is written to the shared AudioSource before Play, and names are matched
	/// case-sensitively.
	/// </summary>
	public void PlaySound (string soundName) {

		switch (soundName) {

		case "hit":
			hit.pitch = Random.Range(0.4f, 0.65f);
			hit.Play ();
			break;

		// "powerHit" plays two sources together, each with its own pitch range.
		case "powerHit":
			powerHit.pitch = Random.Range(0.8f, 1.1f);
			powerHit.Play ();
			powerEffect.pitch = Random.Range(1.75f, 1.9f);
			powerEffect.Play ();
			break;

		case "activatePower":
			activatePower.pitch = Random.Range(1f, 1.15f);
			activatePower.Play ();
			break;

		case "deactivatePower":
			deactivatePower.pitch = Random.Range(0.85f, 1f);
			deactivatePower.Play ();
			break;

		case "helperHit":
			helperHit.pitch = Random.Range(0.9f, 0.95f);
			helperHit.Play ();
			break;

		case "gemCollect":
			gemCollect.pitch = Random.Range(1.85f, 1.85f);
			gemCollect.Play ();
			break;

		case "crush":
			crush.pitch = Random.Range(1.65f, 1.65f);
			crush.Play ();
			break;

		case "upgrade":
			upgrade.pitch = Random.Range(1f, 1.05f);
			upgrade.Play ();
			break;

		case "levelUp":
			levelUp.pitch = Random.Range(1f, 1.05f);
			levelUp.Play ();
			break;

		// The cases without a pitch line play at whatever pitch the source already has.
		case "count":
			countSound.Play ();
			break;

		case "weightLevelUp":
			weightLevelUp.Play ();
			break;

		case "gameOver":
			gameOver.Play ();
			break;

		case "startGame":
			startGame.Play ();
			break;

		case "button":
			button.pitch = Random.Range(0.9f, 1.15f);
			button.Play ();
			break;

		case "positive":
			positive.pitch = Random.Range(1.25f, 1.35f);
			positive.Play ();
			break;

		}
	}

	/// <summary>
	/// The branch is chosen by multi * worth. Integer Random.Range excludes its maximum, so the
	/// tiers use indices 0, 1–2, 3–4 and 5–6, and the array needs seven entries. For example, 3 *
	/// 12 = 36 reaches the last branch and plays index 3 or 4.
	/// </summary>
	public void PlayBonusWheelSound(int multi, int worth) {

		if ((multi * worth <= 10)) {
			bonusWheelSounds [0].Play (); // <= 10 worth
		} else if (multi * worth < 30) {
			bonusWheelSounds [Random.Range(1, 3)].Play (); // > 10 && < 30 worth
		} else if (multi * worth > 100) {
			bonusWheelSounds [Random.Range(5, 7)].Play (); // > 100 worth
		} else {
			bonusWheelSounds [Random.Range(3, 5)].Play (); // >= 30 && <= 100 worth
		}
	}

	public void PlayClearBonus(int pitchMulti) {
		// 1.05946 is about one equal-tempered semitone, so pitchMulti 1 gives pitch 1 and
		// pitchMulti 5 gives about 1.26, four semitones up.
		clearBonus.pitch = Mathf.Pow (1.05946f, pitchMulti - 1);
		clearBonus.Play ();
	}

	public void StopCountingSound () {

		try {
			countSound.Stop ();
		} catch (System.Exception ex) {

		}
	}

	public void PlayDropAlertSound(int pitchMulti) {
		// Unlike PlayClearBonus, the exponent has no offset, so pitchMulti 0 plays at normal pitch
		// and each step adds a semitone.
		dropAlert.pitch = Mathf.Pow (1.05946f, pitchMulti);
		dropAlert.Play ();
	}
}
