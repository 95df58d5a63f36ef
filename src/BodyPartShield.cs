/*
 * Shield part that forwards hits to a sibling shield proxy component. Its own Start only caches
 * that proxy, and the body-part setup is deferred to DelayedStart, which first takes the boss from
 * attachedBoss.
 */
using UnityEngine;

public class BodyPartShield : BodyPartSpecial
{
	SheildSphereCollisionProxy shieldScript;

    protected override void Start()
    {
		shieldScript = this.GetComponent<SheildSphereCollisionProxy>();
	}

    public void DelayedStart()
    {
		bossScript = attachedBoss;
        base.Start();
    }

	public void DamageShield(float damageAmount, Vector3 attackPosition)
	{
        // Without the proxy component, a hit is ignored.
        if (shieldScript != null)
        {
			shieldScript.DamageShield(damageAmount, attackPosition);
        }
	}
}
