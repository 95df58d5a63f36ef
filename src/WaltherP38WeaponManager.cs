/*
 * Adds a hammer swap and a shell-cover kick to an FPS gun. SelectWeapon shows the cocked hammer
 * and reads the cover's begin and end poses from two transforms. Each firing animation calls
 * DoShellCover, which records the start time and shows the uncocked hammer. Update then drives
 * AnimateShellCover while shellCoverStart is positive. The cover moves out in the first tenth of
 * shellCoverTime and back over the remaining nine tenths, then resets.
 */
using UnityEngine;

public class WaltherP38WeaponManager : FPSGunWeaponManager
{
	public GameObject hammerOn;
	public GameObject hammerOff;

	public GameObject shellCover;
	public Transform shellCoverBeginTransform;
	public Transform shellCoverEndTransform;

	protected Vector3 shellCoverBeginPos;
	protected Vector3 shellCoverEndPos;

	public bool animateShellRotation = false;
	protected Vector3 shellCoverStartRot;
	protected Vector3 shellCoverEndRot;

	public float shellCoverTime = 0.1f;
	/// <summary>
	/// -1 marks the cover as idle, and any positive start time means it is animating.
	/// </summary>
	protected float shellCoverStart = -1f;

	public override void SelectWeapon()
	{
		hammerOn.SetActive(true);
		hammerOff.SetActive(false);

		base.SelectWeapon();

		// A missing transform falls back to the zero vector for both position and rotation.
		shellCoverBeginPos = shellCoverBeginTransform == null ? Vector3.zero : shellCoverBeginTransform.localPosition;
		shellCoverEndPos = shellCoverEndTransform == null ? Vector3.zero : shellCoverEndTransform.localPosition;

		shellCoverStartRot = shellCoverBeginTransform == null ? Vector3.zero : shellCoverBeginTransform.localRotation.eulerAngles;
		shellCoverEndRot = shellCoverEndTransform == null ? Vector3.zero : shellCoverEndTransform.localRotation.eulerAngles;
	}

	protected override void Update ()
	{
		base.Update();

		if (shellCoverStart > 0f)
		{
			AnimateShellCover();
		}
    }

    protected override void FireWeaponAnimation()
    {
        base.FireWeaponAnimation();

		// attempt to cover hammer
		DoShellCover();
    }

    protected virtual void DoShellCover()
	{
		if (shellCover != null)
		{
			shellCoverStart = Time.time;
			hammerOn.SetActive(false);
			hammerOff.SetActive(true);
		}
	}

	protected virtual void AnimateShellCover()
	{
		// With shellCoverTime 0.1, the cover moves out in 0.01 seconds and back in 0.09 seconds.
		// At 0.055 seconds after the start, the return fraction is (0.055-0.01)/0.09 = 0.5.
		if (Time.time <= shellCoverStart + (shellCoverTime * 0.1f))
		{
			shellCover.transform.localPosition = Vector3.Lerp(shellCoverBeginPos, shellCoverEndPos,
															(Time.time - shellCoverStart) / (shellCoverTime * 0.1f));
		}
		else if (Time.time <= shellCoverStart + (shellCoverTime))
		{
			shellCover.transform.localPosition = Vector3.Lerp(shellCoverEndPos, shellCoverBeginPos,
															(Time.time - (shellCoverStart + (shellCoverTime * 0.1f))) / (shellCoverTime * 0.9f));
		}
		else if (Time.time > shellCoverStart + (shellCoverTime))
		{
			shellCover.transform.localPosition = shellCoverBeginPos;
			// Resetting to -1 stops Update from calling this again.
			shellCoverStart = -1f;
			hammerOn.SetActive(true);
			hammerOff.SetActive(false);
		}

		// In the finishing frame shellCoverStart is already -1, so only the last branch matches
		// and snaps the rotation back to its start.
		if (animateShellRotation)
		{
			if (Time.time <= shellCoverStart + (shellCoverTime * 0.1f))
			{
				shellCover.transform.localRotation = Quaternion.Euler(Vector3.Lerp(shellCoverStartRot, shellCoverEndRot,
																				(Time.time - shellCoverStart) / (shellCoverTime * 0.1f)));
			}
			else if (Time.time <= shellCoverStart + (shellCoverTime))
			{
				shellCover.transform.localRotation = Quaternion.Euler(Vector3.Lerp(shellCoverEndRot, shellCoverStartRot,
																				(Time.time - (shellCoverStart + (shellCoverTime * 0.1f))) / (shellCoverTime * 0.9f)));
			}
			else if (Time.time > shellCoverStart + (shellCoverTime))
			{
				shellCover.transform.localRotation = Quaternion.Euler(shellCoverStartRot);
			}
		}
	}
}
