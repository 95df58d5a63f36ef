/*
 * Drives a thrown stick fighter that drops in, idles after landing on a wall, dashes at the
 * nearest boss and, if it reaches the body or head, clings on and beats it before flying off
 * screen. InitWeapon faces the fighter toward the boss, tints it, plays Drop and starts a
 * three-second fallback. CollideWall chains IdleAnimation into TowardAnimation, and a boss hit in
 * AttackBoss cancels the dash, attaches the fighter to the body part and runs AttackAnimation,
 * which ends in DestroyAnimation. Coroutines are started and stopped by name string, and the
 * attack-sound slots are static, so every fighter shares them.
 */
using UnityEngine;
using System.Collections;

public class StickFighterWeaponScript : LWFWeaponScript {
	
	public GameObject hitPS;
	/// <summary>
	/// True while parented to a body part; AttachToObject and DetachFromParent both check it, so
	/// each runs at most once per attachment.
	/// </summary>
	protected bool hasAttached;
	protected Rigidbody rigidbody;
	
	protected static int NUM_OF_ATTACK_SOUNDS = 3;
	protected static AudioSource[] allAttackAS = new AudioSource[NUM_OF_ATTACK_SOUNDS];
	protected static int attackASindex = 0;
	
	public StickFighterAnimations defaultAnimation{
		get{ return GetEnum(lwfSprite.defaultAnimation); }
	}
	
	public StickFighterAnimations currentAnimation{
		get{ return GetEnum(lwfSprite.currentAnimation); }
	}
	
	/// <summary>
	/// Maps the sprite's animation name to the enum member of the same name; a null or empty name
	/// gives None.
	/// </summary>
	protected StickFighterAnimations GetEnum(string enumString){
		StickFighterAnimations retVal = StickFighterAnimations.None;
		if(string.IsNullOrEmpty(enumString)) return retVal;
		
		object theEnum = System.Enum.Parse(typeof(StickFighterAnimations), enumString);
		if(theEnum != null){
			return (StickFighterAnimations)((int)theEnum);
		}
		return retVal;
	}
	
	protected override void Awake () {
		base.Awake();
		rigidbody = GetComponent<Rigidbody>();
	}
	
	/// <summary>
	/// Overridden without calling base, so the base Start logic is not run; setup happens in
	/// InitWeapon.
	/// </summary>
	protected override void Start () {
	}
	
	public override void InitWeapon (int weaponLevel){
		base.InitWeapon(weaponLevel);
		hasAttached = false;
		// Starts on the "OnlyCollideWall" layer; TowardAnimation switches it to "OnlyCollideBoss"
		// for the dash.
		gameObject.layer = LayerMask.NameToLayer("OnlyCollideWall");
		BossScript boss = Singleton<BossController>.instance.GetClosestBoss(transform.position);
		if(boss != null){
			//if standing on right side of boss, char is facing right
			int factor = ((boss.body.transform.position.x - transform.position.x) < 0.0f)? 1 : -1;
			Vector3 newScale = transform.localScale;
			newScale.x = Mathf.Abs(newScale.x) * factor;
			transform.localScale = newScale;
		}
		
		//randomize char color
		float randomRGB = Random.Range(0.0f, 0.1f);
		// The same random value in [0, 0.1) fills the first three components, so each fighter gets
		// a slightly different transform.
		LWF.ColorTransform ct = new LWF.ColorTransform(randomRGB, randomRGB, randomRGB, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f);
		lwfSprite.lwf.rootMovie.SetColorTransform(ct);
		
		lwfSprite.SetDefaultAnimation(StickFighterAnimations.Idle_1);
		lwfSprite.PlayAnimation(StickFighterAnimations.Drop);
		// If nothing has moved the animation off Drop within three seconds, ForceStart launches
		// the dash anyway.
		StartCoroutine("ForceStart");
	}
	
	protected override void AnimationCompleteHandler (string animation){
		//do nothing
	}
	
	//if destroyed due to external reasons
	public override void DestroyWeapon (){
		// A fighter clinging to a body part is unparented before the base teardown.
		if(!isDestroyed){
			DetachFromParent();
		}
		base.DestroyWeapon();
	}
	
	/// <summary>
	/// The guard below rejects null parts and any part that is neither Body nor Head, because
	/// &amp;&amp; binds tighter than ||.
	/// </summary>
	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position){
		//only attack the body or the head
		if(bodyPart == null || bodyPart.bodyPartType != BodyPartType.Body && bodyPart.bodyPartType != BodyPartType.Head) return false;
		
		bool collision = base.AttackBoss(bodyPart, position);
		if(collision){
			// Stops the dash so its trailing DestroyWeapon never runs while the fighter is
			// attacking.
			StopCoroutine("TowardAnimation");
			StartCoroutine("AttackAnimation", bodyPart);
			AttachToObject(bodyPart.gameObject);
			ResetDestroyTimer();
		}
		return collision;
	}
	
	protected override bool CollideWall (Collider wall, Vector3 position){
		bool collision = base.CollideWall(wall , position);
		if(collision){
			// The random idle leads into the dash after one to three seconds.
			StartCoroutine("IdleAnimation");
		}
		return collision;
	}
	
	
	protected IEnumerator ForceStart(){
		yield return new WaitForSeconds(3.0f);
		if(currentAnimation == StickFighterAnimations.Drop){
			StartCoroutine("TowardAnimation");
		}
	}
	
	protected IEnumerator IdleAnimation(){
		StickFighterAnimations idleAnim = StickFighterAnimations.Idle_1;
		float randomValue = Random.value;
		// Random.value lies in [0, 1], so each 0.2 band is about equally likely; 0.45 picks
		// Idle_3.
		if(randomValue < 0.2f){
			idleAnim = StickFighterAnimations.Idle_1;
		}else if(randomValue < 0.4f){
			idleAnim = StickFighterAnimations.Idle_2;
		}else if(randomValue < 0.6f){
			idleAnim = StickFighterAnimations.Idle_3;
		}else if(randomValue < 0.8f){
			idleAnim = StickFighterAnimations.Idle_4;
		}else{
			idleAnim = StickFighterAnimations.Idle_5;
		}
		lwfSprite.PlayAnimation(idleAnim, LWFAnimationClipType.Loop);
		yield return new WaitForSeconds(Random.Range(1.0f,3.0f));
		StartCoroutine("TowardAnimation");
	}
	
	protected IEnumerator TowardAnimation(){
		// With no boss left, the fighter skips the dash and leaves through DestroyAnimation.
		BossScript boss = Singleton<BossController>.instance.GetClosestBoss(transform.position);
		if(boss == null){
			StartCoroutine("DestroyAnimation");
			yield break;
		}
		
		//pick body or head at random
		Vector3 targetPos = (Random.value < 0.5f)? boss.body.transform.position : boss.head.transform.position;
		targetPos.y += Random.Range(-0.5f, 0.5f);
		targetPos.z = transform.position.z;
		Vector3 targetDirection = targetPos - transform.position;
		
		//compute animation direction
		int direction = (targetDirection.x < 0.0f)? 1 : -1;
		Vector3 newScale = transform.localScale;
		newScale.x = Mathf.Abs(newScale.x) * direction;
		transform.localScale = newScale;
		
		StickFighterAnimations anim = StickFighterAnimations.Toward_1;
		float randomValue = Random.value;
		if(randomValue < 0.2f){
			anim = StickFighterAnimations.Toward_1;
		}else if(randomValue < 0.4f){
			anim = StickFighterAnimations.Toward_2;
		}else if(randomValue < 0.6f){
			anim = StickFighterAnimations.Toward_3;
		}else if(randomValue < 0.8f){
			anim = StickFighterAnimations.Toward_4;
		}else{
			anim = StickFighterAnimations.Toward_5;
		}
		lwfSprite.PlayAnimation(anim);

		gameObject.layer = LayerMask.NameToLayer("OnlyCollideBoss");
		LayerMask wallMask = 1 << (LayerMask.NameToLayer("Wall"));
		RaycastHit hitInfo;
		// Casts up to 100 units toward the target against walls only, then slides 3 units past the
		// wall hit point in 0.5 s; if no wall is hit it doesn't move and is destroyed a frame
		// later.
		if(Physics.Raycast(transform.position, targetDirection, out hitInfo, 100.0f, wallMask)){
			Vector3 startPos = transform.position;
			Vector3 endPos = hitInfo.point + targetDirection.normalized * 3.0f;
			
			float duration = 0.5f;
			float startTime = Time.time;
			float endTime = startTime + duration;
			while(Time.time < endTime){
				// The fraction runs from 0 toward 1; 0.25 s into the 0.5 s slide gives the
				// midpoint.
				transform.position = Vector3.Lerp(startPos, endPos, (Time.time - startTime)/duration);
				yield return null;
			}
		}
		yield return null;
		// Reached only when no boss hit stopped this coroutine.
		DestroyWeapon();
	}
	
	protected IEnumerator AttackAnimation (BodyPart bodyPart){
		StickFighterAnimations anim = StickFighterAnimations.AttackLoop_1;
		float randomValue = Random.value;
		if(randomValue < 0.33f){
			anim = StickFighterAnimations.AttackLoop_1;
		}else if(randomValue < 0.66f){
			anim = StickFighterAnimations.AttackLoop_2;
		}else{
			anim = StickFighterAnimations.AttackLoop_3;
		}
		lwfSprite.PlayAnimation(anim, LWFAnimationClipType.Loop);
		
		// The push direction is fixed once, from the fighter toward the part, and kept in the xy
		// plane.
		Vector3 forceDirection = (bodyPart.transform.position - transform.position).normalized;
		forceDirection.z = 0;
		forceDirection *= 1.0f;
		
		// One damage tick, sound, hit effect and push every 0.5 s for 5 s, which comes to about
		// ten ticks.
		float attackTime = Time.time + 5.0f;
		while(Time.time < attackTime){
			SendBossDamage(bodyPart, 1.0f, 1.0f, BossActionStateID.Ouch);
			TryPlayAttackSound(collideBossSounds[Random.Range(0, collideBossSounds.Length)]);
			Singleton<StageController>.instance.CreateManagedPS(hitPS, transform.position, Quaternion.identity);
			bodyPart.rigidbody.AddForce(forceDirection, ForceMode.VelocityChange);
			yield return new WaitForSeconds(0.5f);
		}
		yield return null;
		StartCoroutine("DestroyAnimation");
	}
	
	protected IEnumerator DestroyAnimation(){
		float duration = 1.0f;
		float startTime = Time.time;
		float endTime = startTime + duration;
		Vector3 startPos = transform.position;
		Vector3 endPos = transform.position;
		// The orthographic half-width is aspect times orthographicSize, and adding 3 places the
		// end point past the screen edge; aspect 1.5 and size 5 give 10.5.
		float screenWidth = 3.0f + (Camera.main.aspect * Camera.main.orthographicSize);
		// Read before DetachFromParent, so while attached this is the position relative to the
		// body part.
		endPos.x = (transform.localPosition.x > 0.0f)? screenWidth : -screenWidth;
		
		// Height is integrated by hand: starting at 30 with -10 gravity, one second rises about 30
		// - 5 = 25 units while x lerps to the edge.
		float upwardVelocity = 30.0f;
		float gravity = -10.0f;
		
		DetachFromParent();
		StickFighterAnimations anim = StickFighterAnimations.Away_1;
		float randomValue = Random.value;
		if(randomValue < 0.2f){
			anim = StickFighterAnimations.Away_1;
		}else if(randomValue < 0.4f){
			anim = StickFighterAnimations.Away_2;
		}else if(randomValue < 0.6f){
			anim = StickFighterAnimations.Away_3;
		}else if(randomValue < 0.8f){
			anim = StickFighterAnimations.Away_4;
		}else{
			anim = StickFighterAnimations.Away_5;
		}
		lwfSprite.PlayAnimation(anim);
		while(Time.time < endTime){
			Vector3 newPos = transform.position;
			newPos.x = Vector3.Lerp(startPos, endPos, (Time.time - startTime)/duration).x;
			newPos.y += upwardVelocity * Time.deltaTime;
			upwardVelocity += gravity * Time.deltaTime;
			transform.position = newPos;
			yield return new WaitForFixedUpdate();
		}
		yield return null;
		// The fighter is already detached above, so the base teardown is called directly.
		base.DestroyWeapon();
	}
	
	protected void AttachToObject(GameObject parentGO){
		if(!hasAttached && parentGO != null){
			hasAttached = true;
			// With its collider off and a kinematic body, the fighter rides the parent transform
			// instead of being pushed by physics.
			collider.enabled = false;
			rigidbody.isKinematic = true;
			transform.parent = parentGO.transform;
			Quaternion lookRotation = Quaternion.LookRotation(parentGO.transform.position - transform.position, Vector3.back);
			lookRotation.x = 0;
			lookRotation.y = 0;
		}
	}
	
	protected void DetachFromParent(){
		if(hasAttached){
			hasAttached = false;
			collider.enabled = true;
			rigidbody.isKinematic = false;
			transform.parent = null;
		}
	}
	
	protected static void TryPlayAttackSound(AudioClip audioClip){
		//only play a few at a time, and switch slots every few playbacks
		if(allAttackAS[attackASindex] == null){
			allAttackAS[attackASindex] = AudioController.instance.PlaySound(audioClip);
			attackASindex = (attackASindex + 1) % NUM_OF_ATTACK_SOUNDS;
		}
	}
	
	
}
