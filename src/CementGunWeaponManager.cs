/*
 * Gun manager that animates a wheel sprite forever, stepping through wheelSpriteNames every
 * wheelSpriteFrameLength seconds and wrapping to the first name.
 */
using UnityEngine;
using System.Collections;

public class CementGunWeaponManager : GunWeaponManager
{
	public string[] wheelSpriteNames = new string[]{"CementGunWheel1","CementGunWheel2","CementGunWheel3"};
	public float wheelSpriteFrameLength = 0.2f;
	public tk2dSprite wheelSprite;
	
	int totalFrames = 0;
	int frame = 0;
	
	// Use this for initialization
	void Start ()
	{
		totalFrames = wheelSpriteNames.Length;
		frame = 0;
		// The coroutine is started by name, so it can be stopped by that same name.
		StartCoroutine("AnimateWheel");
	}
	
	private IEnumerator AnimateWheel()
	{
		while(true)
		{
			wheelSprite.SetSprite(wheelSpriteNames[frame]);
			frame++;
			if(frame >= totalFrames)
			{
				frame = 0;
			}
			yield return new WaitForSeconds(wheelSpriteFrameLength);
		}
	}
}
