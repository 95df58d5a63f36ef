/*
 * Runs a repeating night cycle. After a random 15 to 40 s wait, the scene fades dark over 5 s and
 * a creeper walks across once and may explode on the nearest boss. The scene then fades back over
 * 5 s and the wait starts again. Each step starts the next coroutine, so one step runs at a time.
 * isNightSequence stays true from dusk until dawn ends, and Stage19Rain reads it to hold off rain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage19CreeperDarkness : MonoBehaviour {

	public Stage19Clouds clouds;
	public Color cloudDarkColor;
	public Stage19Trees upperTrees, lowerTrees;
	public Color treesDarkColor;
	public List<tk2dSprite> worldSprites;
	public LWFSprite waterfallLWF;
	public ParticleSystem waterfallPS;
	public Color worldSpritesDarkColor;
	public ParticleSystem houseDustPS;
	public tk2dSprite nightSky;
	public tk2dSprite lights;
	public Color cloudColor;
	public Stage19Rain rain;

	private AudioSource creeperSound;
	public GameObject creeperGO;
	public GameObject creeperPSPrefab;
	
	public bool isNightSequence {get; private set;}
	private Vector3 creeperOffscreenPositionLeft = new Vector3(-12f, -3.75f, 0f);
	private Vector3 creeperOffscreenPositionRight = new Vector3(12f, -3.75f, 0f);

	void Awake(){
		isNightSequence = false;
	}
	
	void Start(){
		StartCoroutine(WaitForNight());
		creeperGO.transform.localPosition = creeperOffscreenPositionLeft;
		// The hiss loop is started once and kept at volume 0, and NightSequence raises the volume
		// only while the creeper walks.
		creeperSound = AudioController.instance.PlaySound(SoundEnum.HissLoop, creeperGO, 1f);
		creeperSound.loop = true;
		creeperSound.volume = 0f;
	}
	
	IEnumerator WaitForNight(){
		yield return new WaitForSeconds(UnityEngine.Random.Range(15f, 40f));
		// While rain is running, night is put off by another random 15 to 40 s wait.
		if(rain.isRainSequence){
			StartCoroutine(WaitForNight());
		}else{
			StartCoroutine(Dusk());
		}
	}
	
	IEnumerator Dusk(){
		isNightSequence = true;
		// Colors blend linearly as base + percent * (dark - base), so percent 0 gives the base
		// color and 1 gives the dark one. Clouds blend from cloudColor and everything else from
		// white.
		Vector4 cloudDifference = cloudDarkColor - cloudColor;
		Vector4 treeDifference = treesDarkColor - Color.white;
		Vector4 worldDifference = worldSpritesDarkColor - Color.white;
		
		float changeTime = 5f;
		float changeTimer = 0f;
		while(changeTimer < changeTime){
			changeTimer += Time.deltaTime;
			float percent = changeTimer / changeTime;
			foreach(tk2dSprite cloud in clouds.clouds){
				cloud.color = cloudColor + percent * cloudDifference;
			}
			foreach(tk2dSprite tree in upperTrees.trees){
				tree.color = Color.white + percent * treeDifference;
			}
			foreach(tk2dSprite tree in lowerTrees.trees){
				tree.color = Color.white + percent * treeDifference;
			}
			foreach(tk2dSprite worldSprite in worldSprites){
				worldSprite.color = Color.white + percent * worldDifference;
			}
			waterfallLWF.factory.SetMaterialProperty("_Color", Color.white + percent * worldDifference);
			Color waterColor = Color.white + percent * worldDifference;
			// The particle start colors keep their own alpha, so only their RGB is darkened.
			waterColor.a = waterfallPS.startColor.a;
			waterfallPS.startColor = waterColor;
			waterColor = Color.white + percent * worldDifference;
			waterColor.a = houseDustPS.startColor.a;
			houseDustPS.startColor = waterColor;
			nightSky.color = new Color(1f, 1f, 1f, percent);
			lights.color = new Color(1f, 1f, 1f, percent);
			yield return null;
		}
		
		StartCoroutine(NightSequence());
	}
	
	IEnumerator NightSequence(){
		yield return null;
		
		bool walkRight = UnityEngine.Random.value < 0.5f;
		float walkSpeed = 2f;
		float explosionRadius = 1.2f;

		// The creeper starts offscreen on the side it walks from, and a -10 x scale mirrors it to
		// face left.
		if(walkRight){
			creeperGO.transform.localPosition = creeperOffscreenPositionLeft;
			creeperGO.transform.localScale = new Vector3(10f, 10f, 10f);
		}else{
			creeperGO.transform.localPosition = creeperOffscreenPositionRight;
			creeperGO.transform.localScale = new Vector3(-10f, 10f, 10f);
		}

		creeperSound.volume = 1f;

		// Walks until the creeper passes the far offscreen x. At 2 units/s the 24-unit crossing
		// takes about 12 s if it hits no boss.
		while(walkRight ? creeperGO.transform.localPosition.x < creeperOffscreenPositionRight.x : creeperGO.transform.localPosition.x > creeperOffscreenPositionLeft.x){
			yield return null;
			creeperGO.transform.localPosition += Time.deltaTime * walkSpeed * (walkRight ? Vector3.right : Vector3.left);
			BossScript closestBoss = Singleton<BossController>.instance.GetClosestBoss(creeperGO.transform.position);
			// Only the horizontal distance to the closest boss's head counts. Within 1.2 units the
			// creeper explodes once and the walk ends.
			if(Mathf.Abs(closestBoss.head.transform.position.x - creeperGO.transform.position.x) < explosionRadius){
				Instantiate(creeperPSPrefab, creeperGO.transform.position, Quaternion.identity);
				AudioController.instance.PlaySound(SoundEnum.Explosion3, creeperGO.transform.position, 1f);
				closestBoss.ApplyWound(10f, WoundID.Burn, WeaponID.StageWeapon, closestBoss.body, BossActionStateID.Ouch);
				// The push goes from the creeper toward the boss body, lifted by 1 in y and
				// flattened in z. For example, a body 1 unit to the right gives (1, 1, 0), which
				// normalizes to about (0.71, 0.71) and is then multiplied by 900.
				Vector3 diff = closestBoss.body.transform.position - creeperGO.transform.position;
				diff.y += 1f;
				diff.z = 0f;
				closestBoss.body.AddForce(900f * diff.normalized, ForceMode.Impulse);
				// Parks the creeper offscreen to the left so it stays out of view until the next
				// night.
				creeperGO.transform.localPosition = creeperOffscreenPositionLeft;
				break;
			}
		}

		creeperSound.volume = 0f;

		StartCoroutine(Dawn());
	}
	
	IEnumerator Dawn(){
		Vector4 cloudDifference = cloudDarkColor - cloudColor;
		Vector4 treeDifference = treesDarkColor - Color.white;
		Vector4 worldDifference = worldSpritesDarkColor - Color.white;
		
		float changeTime = 5f;
		float changeTimer = changeTime;
		// Runs Dusk's blend backwards, with percent going from 1 down to 0.
		while(changeTimer > 0f){
			changeTimer -= Time.deltaTime;
			float percent = changeTimer / changeTime;
			foreach(tk2dSprite cloud in clouds.clouds){
				cloud.color = cloudColor + percent * cloudDifference;
			}
			foreach(tk2dSprite tree in upperTrees.trees){
				tree.color = Color.white + percent * treeDifference;
			}
			foreach(tk2dSprite tree in lowerTrees.trees){
				tree.color = Color.white + percent * treeDifference;
			}
			foreach(tk2dSprite worldSprite in worldSprites){
				worldSprite.color = Color.white + percent * worldDifference;
			}
			waterfallLWF.factory.SetMaterialProperty("_Color", Color.white + percent * worldDifference);
			Color waterColor = Color.white + percent * worldDifference;
			waterColor.a = waterfallPS.startColor.a;
			waterfallPS.startColor = waterColor;
			waterColor = Color.white + percent * worldDifference;
			waterColor.a = houseDustPS.startColor.a;
			houseDustPS.startColor = waterColor;
			nightSky.color = new Color(1f, 1f, 1f, percent);
			lights.color = new Color(1f, 1f, 1f, percent);
			yield return null;
		}
		isNightSequence = false;
		StartCoroutine(WaitForNight());
	}
}
