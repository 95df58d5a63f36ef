/*
 * Builds a house block by block, lets players knock it down by touch, then rebuilds it. BuildHouse
 * reveals the blocks in list order after a random delay, then enables the touch area and sets HP
 * to 150. Each UpIn touch takes 10 HP and shakes random blocks. At 0 HP, DestroyHouse flies the
 * blocks apart, drops coins and starts BuildHouse again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage19House : MonoBehaviour {

	public ParticleSystem dustPS;
	public ParticleSystem roofSparksPS;
	public ParticleSystem houseSparksPS;
	public List<tk2dSprite> houseBlocks;
	public TouchableObject houseTouchArea;
	private bool houseBuilt;
	private int houseHP = 150;

	void Start(){
		foreach(tk2dSprite sprite in houseBlocks){
			sprite.gameObject.SetActive(false);
		}
		houseTouchArea.touchEventDelegate += HouseTouched;
		houseTouchArea.gameObject.GetComponent<BoxCollider>().enabled = false;
		StartCoroutine(BuildHouse());
	}

	void OnDestroy(){
		houseTouchArea.touchEventDelegate -= HouseTouched;
	}

	IEnumerator BuildHouse(){
		yield return new WaitForSeconds(Random.Range(5f, 10f));
		for(int i = 0; i < houseBlocks.Count; i++){
			houseBlocks[i].gameObject.SetActive(true);
			Color spriteColor = houseBlocks[i].color;
			// Alpha is reset to 1 because ExplodeSprite leaves a destroyed block faded out.
			spriteColor.a = 1f;
			houseBlocks[i].color = spriteColor;
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}

		houseTouchArea.gameObject.GetComponent<BoxCollider>().enabled = true;
		houseBuilt = true;
		houseHP = 150;
	}

	void HouseTouched(int touchIndex, TouchType touchType, Vector3 position){
		// Touches count only after the house is fully built and only on TouchType.UpIn, so 150 HP
		// takes 15 touches.
		if(houseBuilt && touchType == TouchType.UpIn){
			DamageHouse(10);
		}
	}

	void DamageHouse(int damage){
		houseHP -= damage;
		AudioController.instance.PlaySound( Random.value < 0.5f ? SoundEnum.GlassNailHit : SoundEnum.JetAccelerate, transform.position, 1f);
		// Three to five shakes go to random blocks, and the same block can be picked more than
		// once.
		StartCoroutine( ShakeSprite(houseBlocks[ Random.Range(0, houseBlocks.Count) ].gameObject) );
		StartCoroutine( ShakeSprite(houseBlocks[ Random.Range(0, houseBlocks.Count) ].gameObject) );
		StartCoroutine( ShakeSprite(houseBlocks[ Random.Range(0, houseBlocks.Count) ].gameObject) );
		if(Random.value < 0.5f){
			StartCoroutine( ShakeSprite(houseBlocks[ Random.Range(0, houseBlocks.Count) ].gameObject) );
		}
		if(Random.value < 0.5f){
			StartCoroutine( ShakeSprite(houseBlocks[ Random.Range(0, houseBlocks.Count) ].gameObject) );
		}
		if(houseHP <= 0){
			DestroyHouse();
		}
	}

	IEnumerator ShakeSprite(GameObject sprite){
		float shakeTime = 0.1f;
		float shakeTimer = 0f;
		float maxShake = 30f;
		
		while(shakeTimer < shakeTime){
			shakeTimer += Time.deltaTime;
			
			sprite.transform.localRotation = 
				Quaternion.Euler( Mathf.Sin(Mathf.PI * (shakeTimer / shakeTime) ) *  Random.Range(-maxShake, maxShake) * Vector3.forward);
			
			yield return null;
		}
		sprite.transform.localRotation = Quaternion.identity;
	}

	void DestroyHouse(){
		dustPS.Emit(15);
		roofSparksPS.Emit(25);
		houseSparksPS.Emit(25);
		for(int i = houseBlocks.Count - 1; i >= 0; i--){
			// Later blocks get a larger explodiness. With 4 blocks, indices 0 to 3 get 0.25, 0.5,
			// 0.75 and 1, so the last block rises the full 6 units.
			StartCoroutine( ExplodeSprite(houseBlocks[i], (i + 1f)/(houseBlocks.Count * 1f) ) );
		}
		Singleton<StageController>.instance.DropCoins(10, new Vector2(transform.position.x, transform.position.y + 0.5f));
		AudioController.instance.PlaySound(SoundEnum.CannonFire, transform.position, 1f);
		houseTouchArea.gameObject.GetComponent<BoxCollider>().enabled = false;
		houseBuilt = false;
		StartCoroutine(BuildHouse());
	}

	// "explodiness" is a percentThrough value, less for sprites that are already in the air and more for those that aren't (the way "explodiness" is used in the parent function) 
	// It gives things different explosion speeds so it looks like the whole thing is falling apart, rather than the pieces hovering on the way
	IEnumerator ExplodeSprite(tk2dSprite sprite, float explodiness){
		float shakeTime = 0.35f;
		float shakeTimer = 0f;
		float endRotation = UnityEngine.Random.Range(-30f, 30f);
		float maxHeight = 6f;
		Vector3 startPos = sprite.transform.localPosition;
		
		while(shakeTimer < shakeTime){
			shakeTimer += Time.deltaTime;
			float percent = shakeTimer / shakeTime;
			Color spriteColor = sprite.color;
			spriteColor.a = 1f - percent;
			sprite.color = spriteColor;
			sprite.transform.localPosition = startPos + explodiness * percent * maxHeight * Vector3.up;
			
			sprite.transform.localRotation = Quaternion.Euler(percent * endRotation * Vector3.forward);
			yield return null;
		}
		// Disabling the block and restoring its start pose lets BuildHouse reuse it in place.
		sprite.gameObject.SetActive(false);
		sprite.transform.localRotation = Quaternion.identity;
		sprite.transform.localPosition = startPos;
	}
}
