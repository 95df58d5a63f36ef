/*
 * Homing shuriken that pulls itself toward the local boss's body every frame while spinning its
 * graphic. Hitting a BodyPart trigger attacks once and turns off homing and the collider. It then
 * resumes homing after doHomingWait, or, once hitTimes hits are used up, destroys itself one
 * second later.
 */
using UnityEngine;
using System.Collections;

public class ShurikenWeaponScript : WeaponScript {
	
	public bool homingEnabled = true;
	public float homingForce = 100.0f;
	public float homingMaximumSpeed = 40.0f;
	
	public float doHomingWait = 1.0f;
	
	public GameObject shurikenGraphic;
	
	public int hitTimes = 3;
	
	private Rigidbody rigidBodyHandle;
	
	protected override void Awake()
	{
		rigidBodyHandle = gameObject.GetComponent<Rigidbody>();
		base.Awake();
	}
	
	void Update () {

		if(homingEnabled){
			// The pull is the offset times its squared length, so it grows with the cube of the
			// distance, and speed is then capped at homingMaximumSpeed.
			float actualForce = homingForce * Time.deltaTime * rigidBodyHandle.mass;
		
			Vector3 dirToBoss = Singleton<BossController>.instance.GetLocalBoss().body.transform.position - transform.position;
			rigidBodyHandle.AddForce(dirToBoss * dirToBoss.sqrMagnitude * actualForce);
			
			if(rigidBodyHandle.velocity.magnitude > homingMaximumSpeed){
				rigidBodyHandle.velocity = (rigidBodyHandle.velocity.normalized * homingMaximumSpeed);
			}
		}
		
		Vector3 graphicsEuler = shurikenGraphic.transform.rotation.eulerAngles;
		// The graphic spins at 700 degrees per second.
		graphicsEuler.z -= Time.deltaTime*700.0f;
		shurikenGraphic.transform.eulerAngles = graphicsEuler;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Requiring homingEnabled ignores contacts during the wait between hits.
		if(homingEnabled && collider.tag == "BodyPart"){
			AttackBoss(collider.gameObject.GetComponent<BodyPart>(), transform.position);
			
			homingEnabled = false;
			
			this.collider.enabled = false;
			hitTimes --;
			if(hitTimes <= 0){
				StartCoroutine(DestorySoonAction());
			}else{
				StartCoroutine(doHomingAgain());
			}
		}
	}
	
	private IEnumerator doHomingAgain(){
		
		yield return new WaitForSeconds(doHomingWait);
		
		homingEnabled = true;
		collider.enabled = true;
		
	}
	
	private IEnumerator DestorySoonAction(){
		
		yield return new WaitForSeconds(1f);
		
		GameObject.Destroy(gameObject);
	}
	
}
