/*
 * Drives a thrown bird weapon that, until it hits something, turns to point opposite its velocity,
 * marks when it rises above a height derived from the camera, and recycles itself once it falls
 * below y = -20. Every collision is recorded, but it reaches the base weapon handling only after
 * birdSwiped is set. completeObjective frees the head and body as separate physics pieces with
 * timed removal, then destroys the bird.
 */
using UnityEngine;

public class FlyingBirdWeaponScript : WeaponScript {
    public float rotationSpeed = 100f;
    public GameObject birdHead;
    public GameObject birdBody;
    public float newDestroyTime = 10f;
    public AudioClip[] birdBreakSounds;
    public bool birdSwiped=false;

    protected bool overCamera=false;
    protected float objectiveHeight = 2.5f;

    protected Transform theTransform;
    private bool collided=false;
    
    protected virtual void Start () {
        theTransform = this.transform;

        // Height the bird has to reach: the camera's half height plus half the bird's length.
        var cameraCamera = Singleton<MainCameraScript>.instance.GetComponent<Camera>().orthographicSize;
        var capsuleOrLength = this.gameObject.GetComponent<CapsuleCollider>();
        var halfBirdLength = capsuleOrLength.height/2;
        objectiveHeight = cameraCamera + halfBirdLength;
	}

    protected override void OnCollisionEnter(Collision iCollision)
    {
        // Once set, rotateBird stops being called until OnRecycle clears the flag.
        collided = true;

        if (birdSwiped)
        {
            base.OnCollisionEnter(iCollision);
        }
    }

    protected override void Update() {
        if (!collided)
        {
            rotateBird();
        }

        if (!overCamera) {
			if(theTransform.position.y > objectiveHeight) {
				overCamera = true;
			}
		}
		
		base.Update();
		
		if (theTransform.position.y < -20){
			// OnRecycle follows so that a reused bird starts with collided cleared and rotates
			// again.
			gameObject.GetComponent<RecycleObject>().Recycle(0f);
			OnRecycle();
		}
	}

    protected override void OnRecycle()
    {
        collided = false;
    }

	protected virtual void rotateBird(){
		Vector3 velocity = this.gameObject.GetComponent<Rigidbody>().velocity;
		// Negating the velocity makes the bird face away from its direction of travel, with the z
		// axis as the up hint.
		Vector3 direction = velocity.normalized * -1.0f;

        // If there's no velocity, we don't know what to look at.
        if (direction != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(direction, new Vector3(0.0f, 0.0f, 1.0f));
            // Zeroing the x and y components leaves only a turn about the z axis, so the bird
            // stays in the screen plane.
            rotation.x = 0;
            rotation.y = 0;
            // Slerp clamps t to 1, so with rotationSpeed 100 and a 0.016 s frame (t = 1.6) the
            // bird snaps straight to the target.
            this.gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, rotation, Time.deltaTime * rotationSpeed);
        }
	}

	// if bird one swipe, make two bits of bird fly off
	protected virtual void completeObjective() {
		if (birdBody!=null){
            // Unparenting first keeps the part alive when Destroy(gameObject) runs below.
            birdBody.transform.parent = null;
            CapsuleCollider capsuleOrSomething = birdBody.GetComponent<CapsuleCollider>();
            capsuleOrSomething.enabled = true;
            Rigidbody rigid = birdBody.GetComponent<Rigidbody>();
            if (rigid != null) {
                rigid.isKinematic = false;
            }
            destroyThisTimed d = birdBody.AddComponent<destroyThisTimed>();
            d.destroyTime = newDestroyTime;
		}
		
		if (birdHead!=null){
            birdHead.transform.parent = null;
            
            CapsuleCollider capsuleOrSomething = birdHead.GetComponent<CapsuleCollider>();
            capsuleOrSomething.enabled=true;
            Rigidbody rigid = birdHead.GetComponent<Rigidbody>();
            if (rigid!=null){
                rigid.isKinematic = false;
            }
            destroyThisTimed d = birdHead.AddComponent<destroyThisTimed>();
            d.destroyTime = newDestroyTime;
		}

        Destroy(gameObject);
	}
}
