/*
 * An LWF-animated weapon that follows the touch, faces the closest boss's body and replays its
 * attack animation while the touch is held. Releasing the touch only sets a stop flag. When the
 * current animation finishes, AnimationCompleteHandler either stops the attack and hides the
 * weapon or plays it again. A new touch that arrives before the animation ends clears the flag, so
 * the attack goes on.
 */
using UnityEngine;

public class HeldLWFWeaponScript : LWFWeaponScript 
{
	public bool updatePosition = true;
	public bool updateRotation = true;
	protected bool isAttacking;
	protected bool isStoppingAttack;
	protected BossScript boss;

	#region LWFWeaponScript Overrides

	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		// The base class handles the touch first, before this class routes it by phase.
		base.TouchAction(touchedObject, touchIndex, touchType, position);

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

	#endregion

	protected virtual void OnTouchBegan(TouchableObject touchedObject, int touchIndex, Vector3 position)
	{
		if (!this.isAttacking)
		{
			this.isAttacking = true;
			this.isStoppingAttack = false;
			// The target boss is picked only when an attack starts, and later Moved events keep
			// aiming at that same boss.
			this.boss = Singleton<BossController>.instance.GetClosestBoss(position);
			this.UpdateWeaponPosition(position);
			this.UpdateWeaponRotation();
			this.StartAttack();
		}
		else
		{
			// A touch during an attack that is winding down cancels the pending stop, so the
			// animation keeps looping.
			this.isStoppingAttack = false;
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
		this.isStoppingAttack = true;
	}

	protected virtual void UpdateWeaponPosition(Vector3 newPosition)
	{
		// Only depth is set from weaponInFrontOfBoss; x and y follow the touch exactly.
		newPosition.z = this.weaponInFrontOfBoss ? -0.5f : 0.1f;
		this.transform.position = newPosition;
	}

	protected virtual void UpdateWeaponRotation()
	{
		if (this.boss != null)
		{
			Vector3 aimVector = this.boss.body.transform.position - this.transform.position;
			Quaternion rotation = Quaternion.LookRotation(aimVector, new Vector3(0, 0, -1));
			rotation.x = 0;
			rotation.y = 0;
			this.transform.rotation = rotation;

			Vector3 newScale = this.transform.localScale;
			// When the roll about z is 180° or less the weapon is mirrored on x, which keeps the
			// sprite upright whichever side the boss is on.
			newScale.x = rotation.eulerAngles.z > 180f ? Mathf.Abs(newScale.x) : Mathf.Abs(newScale.x) * -1f;
			this.transform.localScale = newScale;
		}
	}

	protected virtual void StartAttack()
	{
		this.lwfSprite.PlayAnimation(WeaponAnimations.Default, LWFAnimationClipType.PlayOnce);
	}

	protected virtual void StopAttack()
	{
		this.lwfSprite.Stop();
		this.UpdateWeaponPosition(GHConst.POS_OFF_SCREEN);
	}

	protected override void AnimationCompleteHandler(string animation)
	{
		// The stop happens only at the end of an animation cycle, so a released attack always
		// finishes the swing that is playing.
		if (this.isStoppingAttack)
		{
			this.isStoppingAttack = false;
			this.isAttacking = false;
			this.StopAttack();
		}
		else
		{
			this.StartAttack();
		}
	}
}
