/*
 * Lets a boss slide along x on its joint only while it is being dragged, and locks x again on
 * release.
 */
using UnityEngine;

public class BossDraggableObject : DraggableObject 
{
	ConfigurableJoint joint;
	
	protected override void Awake()
	{
		base.Awake();
		joint = gameObject.GetComponent<ConfigurableJoint>();
	}
	
	protected override void TouchBegan(Vector3 position)
	{
		joint.xMotion = ConfigurableJointMotion.Limited;
		
		base.TouchBegan(position);
	}
	
	protected override void TouchEnded(Vector3 iPosition)
	{
		joint.xMotion = ConfigurableJointMotion.Locked;
		base.TouchEnded (iPosition);
	}
}
