/*
 * Fades a text label out, restoring full opacity on spawn.
 */
using TMPro;
using UnityEngine;

public class DamageIndicator : MonoBehaviour
{
	private void OnSpawned()
	{
		this.tmPro.color = new Color(this.tmPro.color.r, this.tmPro.color.g, this.tmPro.color.b, 1f);
	}

	private void Update()
	{
		// Loses 1.8 alpha per second, so it goes from opaque to invisible in about 0.56 seconds.
		this.tmPro.color = new Color(this.tmPro.color.r, this.tmPro.color.g, this.tmPro.color.b, this.tmPro.color.a - 1.8f * Time.deltaTime);
	}

	public TextMeshPro tmPro;
}
