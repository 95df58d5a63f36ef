/*
 * Repeatedly picks a random skunk after a random wait and plays its jump-in animation. It then
 * spawns a gas effect near the skunk's rear, and a second later makes every boss puke before the
 * skunk jumps out. skunkLWFs and skunkButts are indexed together, so entries must line up and
 * skunkButts must be at least as long.
 */
using UnityEngine;
using System;
using System.Collections;

public class SkunkScript : MonoBehaviour {

	public LWFSprite[] skunkLWFs;
	public Transform[] skunkButts;
	public GameObject fartPS;
	public float minTimeBetween;
	public float maxTimeBetween;
	
	void Start () 
	{
		foreach (LWFSprite l in skunkLWFs)
		{
			// Each skunk is set to its Start clip in Stop mode so it waits until JumpIn plays that
			// clip.
			l.PlayAnimation("Start", LWFAnimationClipType.Stop);
		}

		StartCoroutine("LoopSkunkAnimations");
	}

	void Destroy()
	{
		StopCoroutine("LoopSkunkAnimations");
	}

	IEnumerator LoopSkunkAnimations()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(minTimeBetween, maxTimeBetween));
			
			int skunkNum = UnityEngine.Random.Range(0, skunkLWFs.Length);
			
			
			JumpIn(skunkLWFs[skunkNum]);
			yield return new WaitForSeconds(1.2f);
			Vector3 buttPos = skunkButts[skunkNum].position;
			Vector3 gasDir = new Vector3(0, -90, 0);
			
			// Offsets are hand-set for skunks 0–2, and skunk 0 faces the other way, so its gas is
			// turned to +90 degrees y instead of -90. Any other index uses the butt position with
			// only the z nudge.
			switch (skunkNum)
			{
			case 0:
				gasDir.y = 90;
				buttPos.x -= 0.9f;
				buttPos.y -= 0.4f;
				break;
			case 1:
				buttPos.x += 1.1f;
				buttPos.y -= 0.3f;
				break;
			case 2:
				buttPos.x += 0.8f;
				buttPos.y -= 0.4f;
				break;
			}
			
			buttPos.z += 0.02f;

			Quaternion rot = Quaternion.identity;
			rot.eulerAngles = gasDir;
			Instantiate(fartPS, buttPos, rot);
			yield return new WaitForSeconds(1f);
			// The bosses react one second after the gas appears, and the skunk stays 2.2 s more
			// before jumping out.
			foreach (BossScript boss in Singleton<BossController>.instance.GetAllBosses())
			{
				boss.PlayExpression(BossExpression.Puke, 3, BossSound.Puke, false);
			}
			yield return new WaitForSeconds(2.2f);
			JumpOut(skunkLWFs[skunkNum]);
		}
	}
	
	private void JumpIn (LWFSprite iLWF)
	{
		iLWF.PlayAnimation("Start", LWFAnimationClipType.PlayOnce);
	}
	
	private void JumpOut  (LWFSprite iLWF)
	{
		iLWF.PlayAnimation("End", LWFAnimationClipType.PlayOnce);	
	}
}
