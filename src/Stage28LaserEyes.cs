/*
 * Fires a timed pair of lasers at the local boss's head. A coroutine waits a random 10 to 15
 * seconds, laughs and lights the red eyes. A second later it turns on both lasers, the hit
 * particles and a looping sound, and StopShooting is invoked after shotTime to turn them off.
 * While shooting is set, Update aims both lasers at the head, stretches their sprites to reach it,
 * places the hit effect just short of it and deals burn damage every deltaHitBoss seconds.
 */
using UnityEngine;
using System.Collections;

public class Stage28LaserEyes : MonoBehaviour {
public GameObject laser1;
tk2dSprite laserImage1;
public GameObject laser2;
tk2dSprite laserImage2;
public GameObject redEyes;
public float multi = 1f;
public float minTimeBetweenShot = 10f;
public float maxTimeBetweenShot = 15f;
public float shotTime = 5f;
public float deltaHitBoss = 1f;
public GameObject hitPS;
float currentHitTime;
BossScript boss;
bool shooting;
AudioSource laserLoop;
	// Use this for initialization
	void Start () {
		laserImage1 = laser1.GetComponentInChildren<tk2dSprite>();
		laserImage2 = laser2.GetComponentInChildren<tk2dSprite>();
		boss = Singleton<BossController>.instance.GetLocalBoss();
		shooting = false;
		redEyes.SetActive(false);
		laser1.SetActive(false);
		laser2.SetActive(false);
		hitPS.SetActive(false);
		StartCoroutine("StartShooting");
	}
	
	IEnumerator StartShooting(){
		while (true){
		// The next wait starts right after a shot begins, so the 5 s shot falls inside a 10 to 15
		// s wait, leaving 5 to 10 quiet seconds.
		yield return new WaitForSeconds(Random.Range(minTimeBetweenShot,maxTimeBetweenShot));
		AudioController.instance.PlaySound(SoundEnum.EvilLaugh1,gameObject,0.1f);		
		redEyes.SetActive(true);
		yield return new WaitForSeconds(1f);		
		laser1.SetActive(true);
		laser2.SetActive(true);		
		hitPS.SetActive(true);
		currentHitTime = deltaHitBoss;
		shooting = true;
		Invoke("StopShooting",shotTime);
		
		if (laserLoop != null){
			Destroy(laserLoop);
		}		
		laserLoop = AudioController.instance.PlaySound(SoundEnum.LaserLoop,gameObject,0.1f);	
		laserLoop.loop = true;
		}
	}
	void StopShooting(){
		if (laserLoop != null){
			Destroy(laserLoop);
		}	
		shooting = false;
		laser1.SetActive(false);
		laser2.SetActive(false);
		hitPS.SetActive(false);
		redEyes.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (shooting){
			if (boss == null){
				boss = Singleton<BossController>.instance.GetLocalBoss();
			}
			if (boss != null){
			currentHitTime -= Time.deltaTime;
			if (currentHitTime<=0){
				boss.AttackBoss (5, 3, WoundID.Burn, WeaponID.None, boss.head, BossActionStateID.Ouch);
				// Adding rather than resetting keeps the hit rate steady when a frame overshoots;
				// for example, -0.02 becomes 0.98.
				currentHitTime += deltaHitBoss;
			}
			Vector3 dist = boss.head.transform.position - ((laser1.transform.position + laser2.transform.position)/2f);
			dist.z = 0;
			// Only the z and w parts of the look rotation are kept, so the lasers turn only within
			// the screen plane.
			Quaternion rot = Quaternion.LookRotation(dist, Vector3.back);
			rot.x = 0;
			rot.y = 0;
			laser1.transform.rotation = rot;
			laser2.transform.rotation = rot;			
			float mag = dist.magnitude;
			Vector3 sca = laserImage1.scale;
			// Sprite length is the distance times multi, minus 6.4; for example, 10 units with
			// multi 1 gives a y scale of 3.6.
			sca.y = (mag * multi) - 6.4f;
			laserImage1.scale = sca;
			laserImage2.scale = sca;
			// The hit effect sits 1.1 units back from the head toward the lasers and 0.1 lower in
			// z.
			Vector3 hitPos = (boss.head.transform.position - dist.normalized * 1.1f);
			hitPos.z -= 0.1f;
			hitPS.transform.position = hitPos;
			}
		}
	}
}
