/*
 * Sets particle start color to vary randomly between a given color and a mostly-white mix of it.
 */
using UnityEngine;

public class HitParticles : MonoBehaviour
{
    public ParticleSystem particles;

    public void SetParticleColors(Color newColor)
    {
        var main = particles.main;
        main.startColor = new ParticleSystem.MinMaxGradient(newColor, newColor * 0.25f + Color.white * 0.75f);
    }
}
