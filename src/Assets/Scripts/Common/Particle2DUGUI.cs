/*
 * Plays every particle system under this object, inactive ones included.
 */
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
	public void Play()
	{
		foreach (var particle in GetComponentsInChildren<ParticleSystem>(true))
			particle.Play();
	}
}
