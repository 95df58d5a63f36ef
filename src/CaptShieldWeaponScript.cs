/*
 * Shield disc that bounces at a fixed speed for its level and faces its direction of travel each
 * frame. Each collision reflects the incoming velocity off the contact normal with a random angle
 * spread. It reapplies that velocity after the base handling and again when the contact ends. Ten
 * seconds after initialization its collider becomes a trigger, so it stops bouncing. Explosions
 * use the level's boss particle prefab with ForceMode.Force.
 */
using UnityEngine;

public class CaptShieldWeaponScript : WeaponScript
{
	public float[] discSpeed;
	private Rigidbody thisRigidbody;
	private CapsuleCollider thisCapCol;
	private Vector3 velocity;
	
	public TrailRenderer trails;
	
	public float reflectAngleVariance = 20f;
	
	protected override void Awake()
	{
		base.Awake();
		thisRigidbody = GetComponent<Rigidbody>();
		thisCapCol = GetComponent<CapsuleCollider>();
		
	}
	
	protected override void Update()
	{
		base.Update();
		
		Quaternion rotation = Quaternion.LookRotation(thisRigidbody.velocity, Vector3.back);
		rotation.x = 0f;
		rotation.y = 0f;
		transform.rotation = rotation;
	}
	
	public override void InitWeapon(int weaponLevel)
	{
		// The trail object is switched off around base initialization and back on afterward.
		trails.gameObject.SetActive(false);
		base.InitWeapon(weaponLevel);
		trails.gameObject.SetActive(true);
		thisCapCol.isTrigger = false;
		// Each initialization starts a solid collider and schedules the switch to trigger ten
		// seconds later.
		Invoke("TurnToTrigger", 10f);
	}
	
	public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
	{
		iExplosionPrefab = explosionPSOnBossPrefab[weaponLevel]; 
		return base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss, ForceMode.Force);
	}
	
	protected override void OnCollisionEnter(Collision collision)
	{
		// The reflected direction is rescaled to discSpeed for the level, then rotated by up to
		// reflectAngleVariance degrees either way.
		velocity = Vector3.Reflect(collision.relativeVelocity * -1f, collision.contacts[0].normal).normalized * discSpeed[weaponLevel];
		velocity = Quaternion.Euler(0f, 0f, Random.Range(-reflectAngleVariance, reflectAngleVariance)) * velocity;
		base.OnCollisionEnter(collision);
		// The velocity is set after the base collision handling, so that handling cannot change
		// the disc's speed.
		thisRigidbody.velocity = velocity;
	}
	
	private void OnCollisionExit()
	{
		thisRigidbody.velocity = velocity;
	}
	
	private void TurnToTrigger()
	{
		thisCapCol.isTrigger = true;
	}
}
