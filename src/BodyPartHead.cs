/*
 * Head part that can be shown cut through and later restored, and whose stray tumbling is damped
 * by a repeating timer. CutOffHead switches the full sphere collider for a mask, a spawned
 * half-head object and a smaller capsule collider, and FixCutOffHead undoes this. isCutInHalf
 * pairs the two calls, and isCutLarge remembers which mask and collider to switch back off. Both
 * paths freeze the rigidbody and leave WaitAndEnableCollider to unfreeze it 0.1 seconds later,
 * once the new collider is on.
 */
using UnityEngine;
using System.Collections;

public class BodyPartHead : BodyPart
{
	public BodyPartBody connectedBody;
	
	private DraggableObject dragger;

	public SphereCollider fullHeadCollider;
	private bool isCutInHalf = false;
	private bool isCutLarge = false;

	public GameObject smallMask;
	public GameObject smallHeadPrefab;
	public CapsuleCollider smallCollider;
	
	public GameObject largeMask;
	public GameObject largeHeadPrefab;
	public CapsuleCollider largeCollider;

	public GameObject halfHeadGO {get; private set;}
	
	protected override void Awake()
	{		
		base.Awake();
			
		// The first call comes after 5 seconds, then every 5 seconds while the object lives.
		InvokeRepeating("FixHeadRotation", 5, 5);
	}
	
	private void FixHeadRotation()
	{		
		// Keeps only the spin about z, so the head can still roll in the xy plane but not tumble
		// out of it.
		myRigidBody.angularVelocity = new Vector3(0, 0, myRigidBody.angularVelocity.z);
	}

	public override void ApplyWoundSpread(WoundID woundID, float woundSpreadChance = 0.5f)
	{
		base.ApplyWoundSpread(woundID, woundSpreadChance);
		if (!connectedBody.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedBody.ApplyWound(woundID);
		}
	}

	protected override void Update()
	{
	}

	public void CutOffHead(bool iLarge, float iCutTime = 1.0f)
	{
		// A cut while one is already active is ignored until FixCutOffHead clears the flag.
		if (isCutInHalf)
		{
			return;
		}
		
		isCutInHalf = true;
		isCutLarge = iLarge;

		if (dragger == null)
		{
			dragger = this.GetComponent<DraggableObject>();
		}
		
		fullHeadCollider.enabled = false;
		this.myRigidBody.isKinematic = true;

		Vector3 newPosition = this.transform.position;
		// The half head spawns 1.4 units below the head and 0.5 units toward negative z. It is
		// then reparented to the head's parent, so it stays put while the head moves.
		newPosition.y -= 1.4f;
		newPosition.z -= 0.5f;
		
		if (iLarge)
		{
			largeMask.SetActive(true);
			halfHeadGO = Instantiate(largeHeadPrefab, newPosition, Quaternion.identity) as GameObject;
			// A string-based stop cancels any pending enable from an earlier cut or restore, so
			// that enable cannot switch physics back on with the wrong collider.
			StopCoroutine("WaitAndEnableCollider");
			StartCoroutine("WaitAndEnableCollider", largeCollider);
		}
		else
		{
			smallMask.SetActive(true);
			halfHeadGO = Instantiate(smallHeadPrefab, newPosition, Quaternion.identity) as GameObject;
			StopCoroutine("WaitAndEnableCollider");
			StartCoroutine("WaitAndEnableCollider", smallCollider);
		}
		
		if (halfHeadGO)
		{
			halfHeadGO.transform.parent = this.gameObject.transform.parent;
		}

		this.transform.localRotation = Quaternion.identity;
		
		// The restore runs after iCutTime seconds, which is 1 by default.
		Invoke("FixCutOffHead", iCutTime);
	}
	
	private IEnumerator WaitAndEnableCollider(Collider iCollider)
	{
		yield return new WaitForSeconds(0.1f);
		
		iCollider.enabled = true;
		this.myRigidBody.isKinematic = false;
	}
	
	public void FixCutOffHead()
	{
		if (!isCutInHalf)
		{
			return;
		}
		
		isCutInHalf = false;
		
		Destroy(halfHeadGO);

		if (isCutLarge)
		{
			largeMask.SetActive(false);
			largeCollider.enabled = false;
		}
		else
		{
			smallMask.SetActive(false);
			smallCollider.enabled = false;
		}
		
		this.myRigidBody.isKinematic = true;

		StopCoroutine("WaitAndEnableCollider");
		StartCoroutine("WaitAndEnableCollider", fullHeadCollider);
	}
}
