/*
 * Weapon that follows a held touch and turns each frame toward the nearest boss's head. The
 * manager drives it through ShowWeapon, MoveWeapon and HideWeapon.
 */
using UnityEngine;

public class TouchHoldWeaponScript : WeaponScript {

	protected BossScript boss;
	private float lastMoveTime;
	public float maxDragSpeed = 10;
	public bool lookRotation = true;

	public override void InitWeapon (int weaponLevel){
		base.InitWeapon(weaponLevel);
		boss = Singleton<BossController>.instance.GetClosestBoss(transform.position);
	}

	protected override void Update (){
		base.Update();
		
		//lookat boss
		if(lookRotation){
			// Reacquires the closest boss if none is known; if there is still none, rotation is
			// skipped this frame.
			if(boss == null){ boss = Singleton<BossController>.instance.GetClosestBoss(transform.position); }
			if(boss == null){ return; }
			Quaternion lookRotation = Quaternion.LookRotation(boss.head.transform.position - transform.position, new Vector3(0.0f, 0.0f, -1.0f));
			lookRotation.x = 0; 
			lookRotation.y = 0;
			gameObject.transform.rotation = lookRotation;
		}
	}
	
	public virtual void ShowWeapon(Vector3 pos){
		boss = Singleton<BossController>.instance.GetClosestBoss(pos);
		MoveWeapon(pos);
	}
	
	public virtual void MoveWeapon(Vector3 pos){
		// The lerp factor grows with the time since the last move: 0.05 s at the default speed of
		// 10 gives 0.5, halfway, while 0.1 s or more (Lerp clamps) snaps straight to the touch, as
		// on the first move after a pause.
		float scaledDrag = (Time.time - lastMoveTime) * maxDragSpeed;
		Vector3 posWithOffset = pos;
		// z is -0.5 when weaponInFrontOfBoss is set and 0.1 otherwise.
		posWithOffset.z = (weaponInFrontOfBoss)? -0.5f : 0.1f;
		transform.position = Vector3.Lerp(transform.position, posWithOffset, scaledDrag);
		lastMoveTime = Time.time;
	}
	
	public virtual void HideWeapon(){
		// Parked off screen rather than destroyed, so the manager can show it again.
		transform.position = GHConst.POS_OFF_SCREEN;
	}
	
	
}
