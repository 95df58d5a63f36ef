/*
 * Shows the boss being shocked. EnterState may play a pain sound, attaches an electrified wound
 * sprite to each of six body parts, sets a dizzy face and starts two coroutines on the boss
 * script. One jerks the head and body against the hands and makes the feet heavy, and the other
 * blinks the wounds on and off. Both run until LeaveState clears stillElectrifying; LeaveState
 * also destroys the wounds and restores foot mass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ElectrocuteActionState : BossActionState
{
	public ElectrocuteActionState(
		BossScript ownerBossScript,
		BossActionMachine ownerBossMachine) : base(ownerBossScript, ownerBossMachine)
	{
		this.stateID = BossActionStateID.Electrocute;
		this.actionTime = 0.5f;
	}

	/// <summary>
	/// Wounds created on this entry. ElectrocuteAnim2 blinks them and LeaveState destroys them.
	/// </summary>
	List<GameObject> spawnedWounds;

	/// <summary>
	/// Set true once the wounds exist and false in LeaveState. Both coroutines poll it to decide
	/// when to stop.
	/// </summary>
	bool stillElectrifying;

	/// <summary>
	/// Read from the left foot only, and written back to both feet.
	/// </summary>
	float originalFootMass;

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

        // One draw picks the sound: below 0.4 plays Ouch0, 0.4 to 0.8 plays Ouch1, and the
        // remaining 20 percent plays nothing.
        float rando = UnityEngine.Random.value;
        if (rando < 0.4f)
        {
			ownerBossScript.PlaySound(BossSound.Ouch0);
		}else if(rando < 0.8f)
        {
			ownerBossScript.PlaySound(BossSound.Ouch1);
		}

		// Spawn wound objects
		{
			// A fresh list on each entry. A part whose instantiation yields null is skipped, so
			// the list can hold fewer than six wounds.
			spawnedWounds = new List<GameObject>();

			// Each wound is parented to the part's sprite container, takes the part's world
			// rotation and sits at the local origin at the shared wound depth, so it lies over
			// that part's sprites.
			GameObject usFckingWounds = UnityEngine.Object.Instantiate(this.ownerBossScript.head.woundPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			if (usFckingWounds != null)
			{
				usFckingWounds.transform.parent = this.ownerBossScript.head.spritesContainer.transform;
				usFckingWounds.transform.localScale = Vector3.one * 1.05f;
				usFckingWounds.transform.rotation = this.ownerBossScript.head.transform.rotation;
				usFckingWounds.transform.localPosition = new Vector3(0f, 0f, GHConst.WOUND_Z);
				usFckingWounds.GetComponentInChildren<tk2dSprite>().SetSprite("Wound_Electrified_Head_0");

				spawnedWounds.Add(usFckingWounds);
			}

			usFckingWounds = UnityEngine.Object.Instantiate(this.ownerBossScript.rightHand.woundPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			if (usFckingWounds != null)
			{
				usFckingWounds.transform.parent = this.ownerBossScript.rightHand.spritesContainer.transform;
				usFckingWounds.transform.localScale = Vector3.one * 1.2f;
				usFckingWounds.transform.rotation = this.ownerBossScript.rightHand.transform.rotation;
				usFckingWounds.transform.localPosition = new Vector3(0f, 0f, GHConst.WOUND_Z);
				usFckingWounds.GetComponentInChildren<tk2dSprite>().SetSprite("Wound_Electrified_RightHand_0");

				spawnedWounds.Add(usFckingWounds);
			}

			usFckingWounds = UnityEngine.Object.Instantiate(this.ownerBossScript.rightFoot.woundPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			if (usFckingWounds != null)
			{
				usFckingWounds.transform.parent = this.ownerBossScript.rightFoot.spritesContainer.transform;
				usFckingWounds.transform.localScale = Vector3.one * 1.2f;
				usFckingWounds.transform.rotation = this.ownerBossScript.rightFoot.transform.rotation;
				usFckingWounds.transform.localPosition = new Vector3(0f, 0f, GHConst.WOUND_Z);
				usFckingWounds.GetComponentInChildren<tk2dSprite>().SetSprite("Wound_Electrified_RightFoot_0");

				spawnedWounds.Add(usFckingWounds);
			}

			usFckingWounds = UnityEngine.Object.Instantiate(this.ownerBossScript.leftFoot.woundPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			if (usFckingWounds != null)
			{
				usFckingWounds.transform.parent = this.ownerBossScript.leftFoot.spritesContainer.transform;
				usFckingWounds.transform.localScale = Vector3.one * 1.2f;
				usFckingWounds.transform.rotation = this.ownerBossScript.leftFoot.transform.rotation;
				usFckingWounds.transform.localPosition = new Vector3(0f, 0f, GHConst.WOUND_Z);
				usFckingWounds.GetComponentInChildren<tk2dSprite>().SetSprite("Wound_Electrified_RightFoot_0");

				spawnedWounds.Add(usFckingWounds);
			}

			usFckingWounds = UnityEngine.Object.Instantiate(this.ownerBossScript.leftHand.woundPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			if (usFckingWounds != null)
			{
				usFckingWounds.transform.parent = this.ownerBossScript.leftHand.spritesContainer.transform;
				usFckingWounds.transform.localScale = Vector3.one * 1.2f;
				usFckingWounds.transform.rotation = this.ownerBossScript.leftHand.transform.rotation;
				usFckingWounds.transform.localPosition = new Vector3(0f, 0f, GHConst.WOUND_Z);
				usFckingWounds.GetComponentInChildren<tk2dSprite>().SetSprite("Wound_Electrified_RightHand_0");

				spawnedWounds.Add(usFckingWounds);
			}

			usFckingWounds = UnityEngine.Object.Instantiate(this.ownerBossScript.body.woundPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			if (usFckingWounds != null)
			{
				usFckingWounds.transform.parent = this.ownerBossScript.body.spritesContainer.transform;
				usFckingWounds.transform.localScale = new Vector3(1.1f, 1.2f, 1f);
				usFckingWounds.transform.rotation = this.ownerBossScript.body.transform.rotation;
				usFckingWounds.transform.localPosition = new Vector3(0f, 0f, GHConst.WOUND_Z);
				usFckingWounds.GetComponentInChildren<tk2dSprite>().SetSprite("Wound_Electrified_Body_0");

				spawnedWounds.Add(usFckingWounds);
			}
		}

		stillElectrifying = true;

		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Dizzy);

		// StartCoroutine runs ElectrocuteAnim up to its first yield at once, so originalFootMass
		// is saved before EnterState returns.
		this.ownerBossScript.StartCoroutine(this.ElectrocuteAnim(this.ownerBossScript));
		this.ownerBossScript.StartCoroutine(this.ElectrocuteAnim2());
	}

	IEnumerator ElectrocuteAnim(BossScript boss)
	{
		Vector3 flapForceUp = new Vector3(3f, 9f, 0f);
		Vector3 flapForceDown = new Vector3(-3f, -11f, 0f);
		float twitchDur = 0.07f;
		float numTwitches = 3f;
		float expressionDur = twitchDur * 2f * numTwitches;

		originalFootMass = boss.leftFoot.rigidbody.mass;
		boss.leftFoot.rigidbody.mass = 100f;
		// Both feet stay at mass 100 for the whole shock until LeaveState restores them.
		boss.rightFoot.rigidbody.mass = 100f;

		// Each pass takes two 0.07-second waits. The loop runs at least three passes (0.42
		// seconds) even if stillElectrifying is cleared sooner, and keeps going while the flag
		// stays true.
		for (int i = 0; i < numTwitches || stillElectrifying; i++)
		{
			// VelocityChange applies the push as an instant change of velocity that ignores mass.
			// Head and body go up and right while the hands go down and left, then the directions
			// swap.
			boss.head.rigidbody.AddRelativeForce(flapForceUp, ForceMode.VelocityChange);
			boss.body.rigidbody.AddRelativeForce(flapForceUp, ForceMode.VelocityChange);
			boss.leftHand.rigidbody.AddRelativeForce(flapForceDown, ForceMode.VelocityChange);
			boss.rightHand.rigidbody.AddRelativeForce(flapForceDown, ForceMode.VelocityChange);
			yield return new WaitForSeconds(twitchDur);

			boss.head.rigidbody.AddRelativeForce(flapForceDown, ForceMode.VelocityChange);
			boss.body.rigidbody.AddRelativeForce(flapForceDown, ForceMode.VelocityChange);
			boss.leftHand.rigidbody.AddRelativeForce(flapForceUp, ForceMode.VelocityChange);
			boss.rightHand.rigidbody.AddRelativeForce(flapForceUp, ForceMode.VelocityChange);
			yield return new WaitForSeconds(twitchDur);
		}
	}

	IEnumerator ElectrocuteAnim2()
	{
		bool active = false;
		while (stillElectrifying)
		{
			// Flips every 0.15 seconds, so the wounds first turn on and then blink.
			active = !active;

			foreach (GameObject go in spawnedWounds)
			{
				go.SetActive(active);
			}

			yield return new WaitForSeconds(0.15f);
		}
	}

	public override void LeaveState(BossActionStateID nextState)
	{
		// The flag is cleared in this same call, so ElectrocuteAnim2 exits at its next resume
		// before it touches the destroyed wounds.
		foreach (GameObject wound in spawnedWounds)
		{
			UnityEngine.Object.Destroy(wound);
		}

		stillElectrifying = false;
		ownerBossScript.leftFoot.rigidbody.mass = originalFootMass;
		ownerBossScript.rightFoot.rigidbody.mass = originalFootMass;
	}
}
