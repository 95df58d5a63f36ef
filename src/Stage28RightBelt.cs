/*
 * Runs the right-hand factory belt. Belt lines spawn every beltGapTime and slide and grow toward
 * the end. Every betweenDollTime a small doll travels a tube path. tubeTime plus factoryTime
 * later, the next pooled LWF doll is reset with a random boss sheet, a restored coin and
 * startScale, shown behind a cover that fades out, and tweened to endDollPos while growing. Pooled
 * dolls are reused in round-robin order through nextLWFDoll.
 */
using UnityEngine;
using System.Collections;

public class Stage28RightBelt : MonoBehaviour {
public GameObject beltLine;
public Vector3 startPos  = new Vector3(0,0,-0.01f);
public Vector3 endPos = new Vector3(0,0,-0.01f);
public float beltGapTime = 1f;
public float fullBeltTime = 5f;
public float betweenDollTime = 2f;
public Vector3 startDollPos  = new Vector3(0,0,-0.01f);
public Vector3 endDollPos = new Vector3(0,0,-0.01f);
public float startScale = 0.5f;
public float endScale = 1.3f;

public Transform[] tubePoints;
public float tubeTime;
public GameObject tubeDoll;
float [] tubeDistances;
float totalTubeDistance;

public BossLWFSprite[] dolls;
int nextLWFDoll;
public float factoryTime;

public GameObject factoryCover;
public float fadeTime;
string[] bosses;
public float coinChance = 0.5f;
public GameObject coinPrefab;
Vector3 localCoinPos = new Vector3(0f, 0f, -0.1f);

	// Use this for initialization
	void Start () {
		// Boss names are read once so that a random enum value can later be picked by name.
		bosses = System.Enum.GetNames(typeof(BossID));
		
		// Stores the segment lengths between consecutive tube points; for example, segments of 2
		// and 6 give a total of 8.
		tubeDistances = new float[tubePoints.Length-1];
		totalTubeDistance = 0;
		
		for (int i = 0; i < tubePoints.Length -1; ++i) {
			float distance = Vector3.Distance(tubePoints[i].position, tubePoints[i+1].position);
			tubeDistances[i] = distance;
			totalTubeDistance += distance;
		}
	foreach (BossLWFSprite boss in dolls) {
		boss.Initialize();
	}
		InvokeRepeating ("SendALine",1f,beltGapTime);
		InvokeRepeating("SendADoll",1f,betweenDollTime);
	}
	
	void SendADoll(){
		StartCoroutine(SendATubeDoll());
		// The pooled doll leaves factoryTime after the tube doll's path ends.
		Invoke("SendLWFDoll",(tubeTime + factoryTime));
	}
	
	void SendALine(){
		GameObject temp = Instantiate(beltLine, Vector3.zero,Quaternion.identity) as GameObject;
		temp.transform.parent = beltLine.transform.parent;
		temp.transform.localPosition = startPos;
		GHTool.MoveTo(temp,endPos,fullBeltTime,0,EZAnimation.EASING_TYPE.QuadraticIn,null,null);
		// Lines grow to full scale as they travel, with the same easing as their movement.
		GHTool.ScaleTo(temp,Vector3.one ,fullBeltTime,0,EZAnimation.EASING_TYPE.QuadraticIn,null,null);
		AutoDestroyObject dest = temp.AddComponent<AutoDestroyObject>();
		dest.destroyTime = fullBeltTime;
	}
	
	void SendLWFDoll(){
	tk2dSprite tempCoverSprite = factoryCover.GetComponent<tk2dSprite>();
	Color tempColor = tempCoverSprite.color;
	tempColor.a = 1f;
	// The cover is made fully opaque before the doll is repositioned, so the reset happens behind
	// it; it then fades out over fadeTime.
	tempCoverSprite.color = tempColor;
	dolls[nextLWFDoll].SetSetBossSheet((BossID)GHTool.GetEnum(typeof(BossID),bosses[(Random.Range(0,bosses.Length-1))]));
	dolls[nextLWFDoll].transform.localScale = (Vector3.one * startScale);
	dolls[nextLWFDoll].transform.localPosition = startDollPos;
	dolls[nextLWFDoll].transform.localRotation = Quaternion.identity;
	dolls[nextLWFDoll].GetComponent<Stage28Doll>().hasCoin = true;
		GHTool.FadeTo(factoryCover,0,fadeTime);
		GHTool.MoveTo(dolls[nextLWFDoll].gameObject,endDollPos,fullBeltTime,0,EZAnimation.EASING_TYPE.QuadraticIn,null,null);
		GHTool.ScaleTo(dolls[nextLWFDoll].gameObject,(Vector3.one * endScale),fullBeltTime,0,EZAnimation.EASING_TYPE.QuadraticIn,null,null);
		// The index wraps around, so with 3 dolls the order is 0, 1, 2, 0 and so on.
		nextLWFDoll = (nextLWFDoll + 1) % dolls.Length;
	}
	
	IEnumerator SendATubeDoll(){
		GameObject tubeDollGO = Instantiate(tubeDoll, Vector3.zero,Quaternion.identity) as GameObject;
		tubeDollGO.transform.parent = tubeDoll.transform.parent;
		tubeDollGO.transform.position = tubePoints[0].position;
		// The doll spins 180 to 360 degrees over the full tube trip.
		LeanTween.rotateAroundLocal(tubeDollGO, Vector3.back, Random.Range(180f, 360f), tubeTime).setLoopClamp();
		
		for (int i = 1; i < tubePoints.Length; ++i) {
			// Each segment gets time in proportion to its length; for example, segments of 2 and 6
			// with tubeTime 4 take 1 and 3 seconds.
			float timeToMove = (tubeDistances[i-1]/totalTubeDistance) * tubeTime;
			GHTool.MoveTo(tubeDollGO, tubePoints[i].localPosition, timeToMove);
			yield return new WaitForSeconds(timeToMove);
		}
		
		yield return new WaitForSeconds (0.1f);
		// Cancelling the spin tween before destroying the doll keeps LeanTween from driving a
		// destroyed object.
		LeanTween.cancel(tubeDollGO);
		Destroy(tubeDollGO);
		StartCoroutine(PlayLights());
	}
	
	IEnumerator PlayLights() {
	yield return new WaitForSeconds(0.1f);
	}
}
