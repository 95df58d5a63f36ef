/*
 * Runs a repeating rain cycle. After a random 15 to 40 s wait, the scene darkens over 5 s while
 * the rain particles and a rain loop fade in. Then 20 to 39 raindrops are spawned, the scene
 * clears over 5 s, and the wait starts again. isRainSequence stays set from Darken until Clear
 * ends, and Stage19CreeperDarkness reads it; rain is put off while its night runs. Raindrops are
 * pooled: SpawnRainDrop reuses one from rainDropPool or instantiates a new one, and each drop
 * hands itself back through RequeueRainDrop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Stage19Rain : MonoBehaviour {

	public Stage19Clouds clouds;
	public Color cloudDarkColor;
	public Stage19Trees upperTrees, lowerTrees;
	public Color treesDarkColor;
	public List<tk2dSprite> worldSprites;
	public LWFSprite waterfallLWF;
	public ParticleSystem waterfallPS;
	public Color worldSpritesDarkColor;
	public tk2dSprite cloudSky;
	public Color cloudColor;
	public Stage19CreeperDarkness darkness;

	public ParticleSystem rainPS;
	private AudioSource rainSound;
	private float maxRainEmission = 50f;

	public bool isRainSequence {get; private set;}

	public GameObject rainDropPrefab;
	public Queue<Stage19RainDrop> rainDropPool = new Queue<Stage19RainDrop>();

	void Awake(){
		isRainSequence = false;
	}

	void Start(){
		rainPS.Stop();
		rainPS.emissionRate = 0f;
		StartCoroutine(WaitForRain());
	}

	IEnumerator WaitForRain(){
		yield return new WaitForSeconds(UnityEngine.Random.Range(15f, 40f));
		if(darkness.isNightSequence){
			StartCoroutine(WaitForRain());
		}else{
			StartCoroutine(Darken());
		}
	}

	IEnumerator Darken(){
		// The rain loop is created only on the first Darken, at volume 0, and later cycles reuse
		// it by changing its volume.
		if(rainSound == null){
			rainSound = AudioController.instance.PlaySound(SoundEnum.RainLoopHeavy, gameObject, 0f);
			rainSound.loop = true;
		}
		isRainSequence = true;
		Vector4 cloudDifference = cloudDarkColor - cloudColor;
		Vector4 treeDifference = treesDarkColor - Color.white;
		Vector4 worldDifference = worldSpritesDarkColor - Color.white;

		float changeTime = 5f;
		float changeTimer = 0f;
		rainPS.Play();
		while(changeTimer < changeTime){
			changeTimer += Time.deltaTime;
			float percent = changeTimer / changeTime;
			if(rainSound != null){
				rainSound.volume = percent;
			}
			// Emission rises with percent squared, so the rain starts slowly. Halfway through,
			// 0.25 * 50 gives 12.5.
			rainPS.emissionRate = percent * percent * maxRainEmission;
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
			cloudSky.color = new Color(1f, 1f, 1f, percent);
			yield return null;
		}

		StartCoroutine(RainSequence());
	}

	IEnumerator RainSequence(){
		// The int overload of Random.Range excludes the upper bound, so this spawns 20 to 39
		// drops, each 0.3 to 0.7 s apart.
		int howManyRains = UnityEngine.Random.Range(20, 40);
		for(int i = 0; i < howManyRains; i++){
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.7f));
			SpawnRainDrop();
		}
		yield return new WaitForSeconds(.5f);
		StartCoroutine(Clear());
	}

	IEnumerator Clear(){
		Vector4 cloudDifference = cloudDarkColor - cloudColor;
		Vector4 treeDifference = treesDarkColor - Color.white;
		Vector4 worldDifference = worldSpritesDarkColor - Color.white;

		float changeTime = 5f;
		float changeTimer = changeTime;
		// Runs the same blends as Darken backwards, with percent going from 1 to 0.
		while(changeTimer > 0f){
			changeTimer -= Time.deltaTime;
			float percent = changeTimer / changeTime;
			if(rainSound != null){
				rainSound.volume = percent;
			}
			rainPS.emissionRate = percent * percent * maxRainEmission;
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
			cloudSky.color = new Color(1f, 1f, 1f, percent);
			yield return null;
		}
		// After the loop, the volume is set to 0 and the particles are stopped, because the last
		// frame's percent need not land exactly on 0.
		if(rainSound != null){
			rainSound.volume = 0f;
		}
		rainPS.Stop();
		isRainSequence = false;
		StartCoroutine(WaitForRain());
	}

	protected void SpawnRainDrop(){
		Stage19RainDrop rainDrop;
		if(rainDropPool.Count > 0){
			rainDrop = rainDropPool.Dequeue();
		}else{
			GameObject rainDropGameObject = (GameObject) UnityEngine.Object.Instantiate( rainDropPrefab );
			// New drops are parented to this object, and pooled drops keep that parent.
			rainDropGameObject.transform.parent = transform;
			rainDrop = rainDropGameObject.GetComponent<Stage19RainDrop>();
		}
		// Drops start at the rain particle system's position, shifted up to 6.5 units left or
		// right.
		rainDrop.Activate(rainPS.transform.position + UnityEngine.Random.Range(-6.5f, 6.5f) * Vector3.left, this);
	}

	public void RequeueRainDrop(Stage19RainDrop rainDrop){
		rainDropPool.Enqueue(rainDrop);
	}
}
