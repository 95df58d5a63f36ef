/*
 * Cement projectile whose remains are fixed by a joint to the boss body part it hit.
 */
using UnityEngine;

public class CementGunWeaponScript : WeaponScript
{
	protected override GameObject CreateRemains(BodyPart bodyPart, Vector3 position, GameObject remainPrefab)
	{
		// No remains are created while the boss is defending or running around the screen.
		if (bodyPart.bossScript.bossActionMachine.CurrentStateID != BossActionStateID.BossDefend
		    && bodyPart.bossScript.bossActionMachine.CurrentStateID != BossActionStateID.RunAroundScreen)
		{
			GameObject remains = base.CreateRemains(bodyPart, position, remainPrefab);
			FixedJoint joint = remains.AddComponent<FixedJoint>();
			joint.connectedBody = bodyPart.GetComponent<Rigidbody>();
			return remains;
		}
		return null;
	}
}
