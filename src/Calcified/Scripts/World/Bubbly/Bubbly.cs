/*
 * Pushes the bubble particle system's live particles sideways and spawns a pop effect as each one
 * runs out. Nearby Bubbly objects merge: one destroys itself and raises the other's damage by one.
 */
using System.Collections.Generic;
using UnityEngine;
using FMOD;
using FMODUnity;
using FMOD.Studio;
using NaughtyAttributes;
using TheWaterfleas;
using Steamworks;

public class Bubbly : MonoBehaviour
{
	public Explosion explosion;
	public ParticleSystem system;
	public ParticleSystem pop;
	/// <summary>
	/// One static buffer of 10,000 particles, filled in the static constructor, is shared by all
	/// instances.
	/// </summary>
	public static ParticleSystem.Particle[] particles;
	public float travelSpeed = 10.0f;
	public float travelVelocity = 50.0f;
	public float maxDistance = 5f;
	public int damage = 1;
	public List<Enemy> closestEnemies = new List<Enemy>();
	public float registerEnemyRadius = 20.0f;

	public void OnEnable()
	{
		
	}
	
	public void Update()
	{
		int aliveParticles = system.GetParticles(particles);
		for (int i = 0; i < aliveParticles; i++)
		{
			if (particles[i].remainingLifetime < 0.01f)
			{
				PooledObject.InstantiateWithParent(pop.gameObject, particles[i].position, Quaternion.identity);
				// Resetting the lifetime to 1.5 seconds keeps the particle alive, so it pops again
				// each time its remaining lifetime drops below 0.01.
				particles[i].remainingLifetime = 1.5f;
				particles[i].startLifetime = 1.5f;
			}
			particles[i].velocity = system.transform.right * -3;
		}
		system.SetParticles(particles, aliveParticles);
		Collider[] hit = Physics.OverlapSphere(transform.position, maxDistance, 1 << Layers.Bubbly);
		for (int i = 0; i < hit.Length; i++)
		{
			// Of two overlapping Bubbly objects, the one with the smaller instance ID destroys
			// itself.
			if (hit[i].transform.GetComponentInParent<Bubbly>() != null && hit[i].transform.GetComponentInParent<Bubbly>() != this && GetInstanceID() < hit[i].transform.GetComponentInParent<Bubbly>().GetInstanceID())
			{
				hit[i].transform.GetComponentInParent<Bubbly>().damage += 1;
				Destroy(gameObject);
				break;
			}
		} 
	}

	static Bubbly()
	{
		particles = new ParticleSystem.Particle[10000];
	}
}
