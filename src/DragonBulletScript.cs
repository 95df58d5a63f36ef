/*
 * A fire projectile that, on entering a boss body part's trigger, deals its damage as a burn with
 * the Ouch reaction and destroys itself.
 */
using UnityEngine;

public class DragonBulletScript : MonoBehaviour
{
	public float damage = 1f;

	void OnTriggerEnter (Collider iCollider)
	{
		if (iCollider.tag == GHConst.TAG_BODY_PART) {
			BossScript lBossScript = iCollider.GetComponentInParent<BossScript> ();
			BodyPart lBodyPart = iCollider.GetComponent<BodyPart> ();
			// A contact missing either component leaves the bullet alive.
			if (lBossScript != null && lBodyPart != null) {
				lBossScript.AttackBoss (damage, 1f, WoundID.Burn, WeaponID.None, lBodyPart, BossActionStateID.Ouch);
				Destroy (this.gameObject);
			}
		}
	}
}
