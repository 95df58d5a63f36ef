/*
 * Loops forever. Every 15 to 25 seconds the ghost plays its enter animation with the loop queued
 * after it, and a sound plays at the painting. The closest boss looks surprised 0.3 s later, the
 * ghost exits after another 1.1 s, and a 2 s pause follows.
 */
using UnityEngine;
using System.Collections;

public class Stage9GhostPainting : MonoBehaviour {
	public Stage9GhostLWFSprite ghostSprite;

	// Use this for initialization
	void Start () {
		StartCoroutine(WaitToSpook());
	}

	IEnumerator WaitToSpook() {
		while(true) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(15f,25f));
			ghostSprite.PlayAnimation(GhostPaintingAnimations.GhostEnter);
			ghostSprite.QueueAnimation(GhostPaintingAnimations.GhostLoop);
			AudioController.instance.PlaySound(SoundEnum.MonsterEmerge, gameObject.transform.position);
			yield return new WaitForSeconds(0.3f);
			BossScript theBoss = BossController.instance.GetClosestBoss(transform.position);
			theBoss.PlayExpression(BossExpression.Surprised,1,BossSound.Ah,true);
			yield return new WaitForSeconds(1.1f);
			ghostSprite.PlayAnimation(GhostPaintingAnimations.GhostExit);
			yield return new WaitForSeconds(2);
		}
	}
}
