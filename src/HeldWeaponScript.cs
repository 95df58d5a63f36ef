/*
 * A base weapon that follows the touch and is driven by its phases. Began starts an attack and
 * aims at the closest boss's body, Moved keeps following and re-aiming, and Ended hides the weapon
 * off screen and stops. StartAttack and StopAttack do nothing here and are left for subclasses.
 */
using UnityEngine;

public class HeldWeaponScript : WeaponScript 
{
	public bool updatePosition = true;
	public bool updateRotation = true;
	protected bool isAttacking;
	protected bool isStoppingAttack;
	protected BossScript boss;

	public virtual void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		switch(touchType)
		{
			case TouchType.Began:
				this.OnTouchBegan(touchedObject, touchIndex, position);
				break;
			case TouchType.Moved:
				this.OnTouchMoved(touchedObject, touchIndex, position);
				break;
			case TouchType.Ended:
				this.OnTouchEnded(touchedObject, touchIndex, position);
				break;
		}
	}

	protected virtual void OnTouchBegan(TouchableObject touchedObject, int touchIndex, Vector3 position)
	{
		// A Began that arrives while an attack is running is ignored, and the boss stays the one
		// picked at the start.
		if (!this.isAttacking)
		{
			this.isAttacking = true;
			this.boss = Singleton<BossController>.instance.GetClosestBoss(position);
			this.UpdateWeaponPosition(position);
			this.UpdateWeaponRotation();
			this.StartAttack();
		}
	}

	protected virtual void OnTouchMoved(TouchableObject touchedObject, int touchIndex, Vector3 position)
	{
		if (this.updatePosition)
		{
			this.UpdateWeaponPosition(position);
		}

		if (this.updateRotation)
		{
			this.UpdateWeaponRotation();
		}
	}

	protected virtual void OnTouchEnded(TouchableObject touchedObject, int touchIndex, Vector3 position)
	{
		// The weapon is moved off screen and the attack flag cleared before StopAttack runs, so an
		// override sees the attack as already over.
		this.transform.position = GHConst.POS_OFF_SCREEN;
		this.isAttacking = false;
		this.StopAttack();
	}

	protected virtual void UpdateWeaponPosition(Vector3 newPosition)
	{
		if (this.transform != null) 
		{
			// Depth is chosen by weaponInFrontOfBoss: -0.5 in front of the boss, 0.1 behind it.
			newPosition.z = this.weaponInFrontOfBoss ? -0.5f : 0.1f;
			this.transform.position = newPosition;
		}
	}

	protected virtual void UpdateWeaponRotation()
	{
		if (this.boss != null)
		{
			Vector3 aimVector = this.boss.body.transform.position - this.transform.position;
			// Up is -z, so the weapon turns in the screen plane; zeroing x and y keeps it from
			// tilting out of that plane.
			Quaternion rotation = Quaternion.LookRotation(aimVector, new Vector3(0, 0, -1));
			rotation.x = 0;
			rotation.y = 0;
			this.transform.rotation = rotation;

			Vector3 newScale = this.transform.localScale;
			// A roll above 180° keeps the x scale positive; otherwise it is made negative,
			// mirroring the sprite toward the boss's side.
			newScale.x = rotation.eulerAngles.z > 180f ? Mathf.Abs(newScale.x) : Mathf.Abs(newScale.x) * -1f;
			this.transform.localScale = newScale;
		}
	}

    protected virtual void StartAttack()
	{
	}
	
	protected virtual void StopAttack()
	{
    }
}
