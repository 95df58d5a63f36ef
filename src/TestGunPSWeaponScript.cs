/*
 * Gun bullet for trying out hit effects: each boss hit deals damage, may sever the limb and
 * explodes, then rolls separately for three extra particle effects, each with its own on/off flag.
 */
using UnityEngine;

public class TestGunPSWeaponScript : GunWeaponScript {

	public GameObject psOnBoss;
	public GameObject psOnScreen;
	public GameObject psOnWall;
	public GameObject psDripping;

	public bool showPSOnBoss = true;
	public bool showPSOnScreen = true;
	public bool showPSOnWall = true;
	public bool showDrippingPS = true;

	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position){
		string ownerPlayerID = bodyPart.bossScript.ownerPlayerID;
		// The cooldown is tracked per boss owner: with a 0.2 s cooldown and a last hit at 1.0, a
		// hit at 1.1 is refused.
		if(lastAttackBossTimes.ContainsKey(ownerPlayerID) && (lastAttackBossTimes[ownerPlayerID] + collisionBossCooldown) > Time.time)
		{
			return false;
		}
		lastAttackBossTimes[ownerPlayerID] = Time.time;

		SendBossDamage(bodyPart, 1.0f, 1f, BossActionStateID.Ouch);
		if(Random.value < severLimbChance){
			bodyPart.SeverBodyPart();
		}

		var fxPrefab = psOnBoss;
		if (!showPSOnBoss) 
			fxPrefab = null;

		// A null prefab still runs the explosion, just without its effect.
		DoExplosion(fxPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, position, explosionDamagesBoss, ForceMode.Force);

		if (showPSOnScreen) {
			Vector3 pos1 = position;
			// Each extra effect has its own z depth and a 30% chance per hit.
			pos1.z = -20;
			if(Random.value < 0.3f){
				Singleton<StageController>.instance.CreateManagedPS(psOnScreen, pos1, Quaternion.identity);
			}
		}
		if (showPSOnWall) {
			Vector3 pos2 = position;
			pos2.z = 1;
			if(Random.value < 0.3f){
				Singleton<StageController>.instance.CreateManagedPS(psOnWall, pos2, Quaternion.identity);
			}
		}
		if (showDrippingPS) {
			Vector3 pos3 = position;
			pos3.z = -3;
			if(Random.value < 0.3f){
				var psObj = Singleton<StageController>.instance.CreateManagedPS(psDripping, pos3, Quaternion.identity);
				if(psObj == null){
					Debug.LogError("blah can't careat");
				}else{
					// Attached to the body part, so the dripping follows it.
					bodyPart.AttachGameObject(psObj, false);
				}
			}
		}

		AudioController.instance.PlaySound(collideBossSounds, transform.position);
		return true;
	}
}
