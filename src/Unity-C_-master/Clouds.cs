/*
 * Randomizes this object's cloud particle system once at start, giving 5 to 14 maximum particles
 * and a slight gravity modifier.
 */
using UnityEngine;

public class Clouds: MonoBehaviour 
{
	ParticleSystem clouds;
	
	void Start () 
	{
	clouds = GetComponent<ParticleSystem>();
	clouds.maxParticles = Random.Range(5,15);
	clouds.gravityModifier = Random.Range(-0.01f,0.01f);
	clouds.randomSeed = 0;
	}

	void Update () 
	{
		
	}
}
