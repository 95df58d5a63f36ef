/*
 * Passes every touch on this object's TouchableObject to the slot machine's Touched, so the handle
 * works as a second touch area.
 */
using UnityEngine;

public class HandleScript : MonoBehaviour
{
	public RightSlotMachScript slot;

	TouchableObject toucher;

	// Use this for initialization
	void Start ()
	{
		toucher = GetComponent<TouchableObject>();
		// Without a TouchableObject, no touches are forwarded.
		if (toucher)
		{
			toucher.touchEventDelegate += Touched;
		}
	}

	void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		slot.Touched(iTouchIndex, iTouchType, iPosition);
	}
}
