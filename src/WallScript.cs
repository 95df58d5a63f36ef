/*
 * Plays an impact sound when a body part hits this wall fast enough, at most once per 0.2-second
 * cooldown.
 */
using UnityEngine;
using System.Collections;

public class WallScript : MonoBehaviour {
	private bool hitCooldown = false;
	private float collisionSpeed = -1;

	public WallID wallId = WallID.None;

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.tag.Equals (GHConst.TAG_BODY_PART)) {
			if(!hitCooldown){
				// The speed threshold is read once from the first body part's boss script and then
				// cached; -1 means not yet read.
				if(collisionSpeed < 0){
					BodyPart bodyPart = collision.gameObject.GetComponent<BodyPart>();
					collisionSpeed = bodyPart.bossScript.wallDamageVelocity;
				}

				if(collision.relativeVelocity.magnitude >= collisionSpeed){
					AudioController.instance.PlaySound(SoundEnum.Impact8, gameObject, 0.6f);
				}

				// The cooldown starts on every body-part hit, even one too slow to sound.
				StartCoroutine("CooldownHit");
			}
		}
	}

	private IEnumerator CooldownHit(){
		hitCooldown = true;
		yield return new WaitForSeconds(.2f);
		hitCooldown = false;
	}
}
