/*
 * Applies one color to every assigned blood sprite and to the start color of every assigned
 * particle system, so a whole blood effect is tinted in one call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DefaultBloodPrefab : MonoBehaviour
{
	public List<tk2dBaseSprite> 			bloodSprites;
	public List<ParticleSystem>				bloodParticleSystems;
	
	
	public void SetColor(Color color)
	{
		foreach(tk2dBaseSprite sprite in bloodSprites)
		{
			sprite.color = color;
		}
		
		foreach(ParticleSystem system in bloodParticleSystems)
		{
			system.startColor = color;
		}
	}
}
