/*
 * Multiplies a particle system's start size, speed, rotation and transform scale by pScale at
 * Start, then replays it if it plays on awake.
 */
using UnityEngine;

public class PaticleSystemScaler : MonoBehaviour
{
	public float pScale = 1.0f;
	// Use this for initialization
	void Start ()
	{
		ParticleSystem particle = GetComponent<ParticleSystem>();
		ScaleParticle(particle, pScale);
		if (particle.playOnAwake)
		{
			particle.Play();
		}
	}

	/// <summary>
	/// Example: scale 2 doubles each value. The system is stopped afterwards, so the caller must
	/// restart it.
	/// </summary>
	public static void ScaleParticle(ParticleSystem particle, float scale)
	{
		particle.startSize *= scale;
		particle.startSpeed *= scale;
		particle.startRotation *= scale;
		particle.transform.localScale *= scale;
		particle.Stop();
	}

}
