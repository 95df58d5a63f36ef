/*
 * Makes a doll shake when a touch ends and, with a one-in-two chance, drop a single coin. A
 * 1.3-second timer in Update blocks new shakes until the current one ends.
 */
using UnityEngine;

public class Stage28Doll : MonoBehaviour {
TouchableObject toucher;
float shakeTime = 1.3f;
bool isShaking;
StageController stage;
public bool hasCoin = true;
	// Use this for initialization
	void Start () {
		toucher = GetComponent<TouchableObject>();
		// Without a TouchableObject, the doll never reacts to touches.
		if (toucher){
		toucher.touchEventDelegate += Touched;
		}
		stage = Singleton<StageController>.instance;
	}
	
	void Destroy() {
		if (toucher){
			toucher.touchEventDelegate -= Touched;
		}
	}

	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)	{
		if (iTouchType == TouchType.Ended && isShaking == false){
			GHTool.Shake(gameObject, (3 * Vector3.forward), 15, 1.3f, 0);	
			isShaking = true;
			// Random.value above 0.5 is about a 50% chance. A miss keeps hasCoin set, so later
			// shakes can still drop the coin.
			if (hasCoin==true &&(Random.value > 0.5f)){
				hasCoin = false;
				// The singleton is fetched again in case it was missing at Start.
				if (stage == null){
					stage = Singleton<StageController>.instance;
				}
				stage.DropCoins(1, transform.position);
			}		
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isShaking){
			shakeTime -= Time.deltaTime;
			if (shakeTime<=0){
			isShaking = false;
			shakeTime = 1.3f;
			}
		}
	}
}
