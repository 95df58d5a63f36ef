/*
 * Adds buoyancy and extra drag to rigidbodies inside this trigger, and reports whether boss body
 * parts are submerged. On start it switches stage gravity to device rotation and begins shifting
 * the water level periodically; OnDestroy restores gravity. MoveWater raises or lowers the volume,
 * the Water mesh top and the water plane by the same step each frame. Device tilt rotates the
 * optional container.
 */
using UnityEngine;
using System.Collections;

public class WaterVolumeScript : MonoBehaviour {
    public Transform rotateContainer;
    public GameObject waterPlane;
	public Water waterScript;

	/// <summary>
	/// Counts body-part colliders inside the trigger, so the boss is reported out of the water only
	/// when the last one leaves.
	/// </summary>
	private int bossTouchCount = 0;
	private float buoyancy = 1f;
	private float waterDrag = 3f;

    private Vector3 rotateAmount = Vector3.zero;
    private float smoothVelocity = .3f;

    void Start()
    {
		Singleton<StageController>.instance.UseDeviceRotationForGravity();
		Vector3 pos = transform.position;
		pos.z = 0;
		transform.position = pos;

        StartCoroutine("RandomlyMoveWaterPeriodically");
    }

    void Update()
    {
		if (GameModel.isTestMode) {
			if(Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.I))
			{
				MoveWaterIn();
			}
			else if(Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.O))
			{
				MoveWaterOut();
			}
			else if(Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.P))
            {
                MoveWaterRandomAmount();
            }
		}

        if (rotateContainer != null)
        {
            if(Input.acceleration.x < GHConst.TILT_THRESHOLD
                && Input.acceleration.x > -GHConst.TILT_THRESHOLD
                && Input.acceleration.y < GHConst.TILT_THRESHOLD
                && Input.acceleration.y > -GHConst.TILT_THRESHOLD)
            {
                // Readings within the threshold on both axes keep the last angle.
                return;
            }

            // Tilt angle in degrees, since 57.29578 converts radians; a device held upright (x 0,
            // y -1) gives Atan2(0, 1) = 0.
            float tiltZ = Mathf.Atan2(Input.acceleration.x, -Input.acceleration.y) * 57.29578f;
            float newAngle = Mathf.SmoothDampAngle(rotateAmount.z, tiltZ, ref smoothVelocity, .3f);
            rotateAmount.z = newAngle;
            rotateContainer.localEulerAngles = rotateAmount;
        }
    }

    void OnDestroy()
    {
		Singleton<StageController>.instance.ResetStageGravity();
		StopCoroutine("RandomlyMoveWaterPeriodically");
    }

	void OnTriggerEnter (Collider collider)
	{
		if (collider.tag.Equals (GHConst.TAG_BODY_PART)) {
			bossTouchCount++;
			BossScript.IsInWater(true);
		}

		if (collider.attachedRigidbody != null) {
			// Zero drag would stay zero after multiplying, so it becomes 1 first; on exit 1 × 3 /
			// 3 returns 1, not 0.
			if(collider.attachedRigidbody.drag <= 0){
				collider.attachedRigidbody.drag = 1;
			}
			DraggableObject draggableObj = collider.GetComponent<DraggableObject>();
			if(draggableObj == null){
				collider.attachedRigidbody.drag *= waterDrag;
			} else {
				// For draggable objects the stored original drag is scaled rather than the current
				// drag.
				draggableObj.SetOriginalDrag(draggableObj.origDrag * waterDrag);
			}

            collider.attachedRigidbody.angularDrag *= waterDrag;
        }
	}

	void OnTriggerStay (Collider collider)
	{
		// Each physics step pushes against gravity with an impulse proportional to mass, randomly
		// varied by up to 5 percent.
		collider.attachedRigidbody.AddForce (-Singleton<StageController>.instance.normalizedGravity * Random.Range (1.0f, 1.05f) * collider.attachedRigidbody.mass * buoyancy, ForceMode.Impulse);
	}

	void OnTriggerExit (Collider collider)
	{
		if (collider.tag.Equals (GHConst.TAG_BODY_PART)) {
			bossTouchCount--;

			if(bossTouchCount <= 0){
				Debug.Log("Boss out of water");
				BossScript.IsInWater(false);
			}
		}
		if (collider.attachedRigidbody != null) {

			DraggableObject draggableObj = collider.GetComponent<DraggableObject>();
			if(draggableObj == null){
				collider.attachedRigidbody.drag /= waterDrag;
			} else {
				draggableObj.SetOriginalDrag(draggableObj.origDrag / waterDrag);
			}
            
            collider.attachedRigidbody.angularDrag /= waterDrag;
        }
	}

	private IEnumerator RandomlyMoveWaterPeriodically(){
		while (true) {
			// Every 150 seconds the level moves to a new random height, until the object is
			// destroyed.
			yield return new WaitForSeconds(150);
			
			MoveWaterRandomAmount();
		}
	}

	public void MoveWaterOut(){
		StartCoroutine (MoveWater (-17, 1.5f, false));
	}

	public void MoveWaterIn(){
		StartCoroutine (MoveWater (-9, 1.5f, true));
	}

    public void MoveWaterRandomAmount()
    {
        float endPos = Random.Range(-12.0f, -9.0f);
        // The target lies between -12 and -9; the water moves up when the target is above the
        // current height.
        bool moveUp = (endPos > transform.position.y) ? true : false;
        StartCoroutine(MoveWater(endPos, .7f, moveUp));
    }

	//moves this water volume and the water plane in a specific speed to a given position
	private IEnumerator MoveWater(float endPosition, float moveSpeed, bool moveUp){
		Debug.Log("Moving water");
        float moveDirection = (moveUp) ? 1 : -1;

		BoxCollider boxCollider = GetComponent<BoxCollider> ();

		//move water and plane
        while ((moveUp && transform.localPosition.y <= endPosition) || (!moveUp && transform.localPosition.y >= endPosition))
        {
            // Each frame moves by speed times deltaTime; the loop stops on the first frame past
            // endPosition, so it can overshoot by one step.
            transform.localPosition = transform.localPosition + Vector3.up * moveDirection * moveSpeed * Time.deltaTime;
			// The Water mesh top shifts by the same step so the surface follows the volume.
			waterScript.SetTopOffset (waterScript.meshTopOffset + moveDirection * moveSpeed * Time.deltaTime);

			//move water plane the same amount
			waterPlane.transform.position = waterPlane.transform.position + Vector3.up * moveDirection * moveSpeed * Time.deltaTime;
			yield return null;
		}

		yield return null;
	}
}
