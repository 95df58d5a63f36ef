/*
 * Grows apples on three touchable trees and pays out coins when a tree with ripe apples is
 * touched. Each apple passes from ungrownApples to the growingApples queue to fullApples, and goes
 * back to ungrownApples when it is collected. StartApplesGrowing queues a random ungrown apple
 * every 1 to 5 s, and GrowApples gives the queued apples one scale step each in turn. A tree's
 * collider is enabled only when one of its apples fills, and it is disabled again when that tree
 * is touched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage19ApplesFeature : MonoBehaviour {

	public TouchableObject tree1, tree2, tree3;
	public List<AppleObject> allApples = new List<AppleObject>();
	public GameObject appleSplatPSPrefab;

	private List<AppleObject> ungrownApples = new List<AppleObject>();
	private Queue<AppleObject> growingApples = new Queue<AppleObject>();
	private List<AppleObject> fullApples = new List<AppleObject>();

	void Start(){
		// Apples start active but at scale 0, so they stay invisible until they begin growing.
		foreach(AppleObject apple in allApples){
			apple.appleGO.SetActive(true);
			apple.SetScale(0);
			ungrownApples.Add(apple);
		}

		StartCoroutine(StartApplesGrowing());
		StartCoroutine (GrowApples ());

		tree1.touchEventDelegate += Tree1Touched;
		tree2.touchEventDelegate += Tree2Touched;
		tree3.touchEventDelegate += Tree3Touched;

		// The colliders stay off until GrowApples fills an apple on that tree, so a tree with no
		// ripe apple can't be touched.
		tree1.gameObject.GetComponent<BoxCollider>().enabled = false;
		tree2.gameObject.GetComponent<BoxCollider>().enabled = false;
		tree3.gameObject.GetComponent<BoxCollider>().enabled = false;
	}

	void OnDestroy(){
		tree1.touchEventDelegate -= Tree1Touched;
		tree2.touchEventDelegate -= Tree2Touched;
		tree3.touchEventDelegate -= Tree3Touched;
	}

	void Tree1Touched(int touchIndex, TouchType touchType, Vector3 position){
		CollectApples (1);
		tree1.gameObject.GetComponent<BoxCollider>().enabled = false;
	}
	void Tree2Touched(int touchIndex, TouchType touchType, Vector3 position){
		CollectApples (2);
		tree2.gameObject.GetComponent<BoxCollider>().enabled = false;
	}
	void Tree3Touched(int touchIndex, TouchType touchType, Vector3 position){
		CollectApples (3);
		tree3.gameObject.GetComponent<BoxCollider>().enabled = false;
	}

	void CollectApples(int whichTree){
		Debug.Log ("Tree " + whichTree + " clicked");
		// Walks backwards so that RemoveAt does not shift an unvisited apple past the index.
		// Apples on this tree that are still growing stay in the queue.
		for(int i = fullApples.Count - 1; i >= 0; i--){
			AppleObject apple = fullApples[i];
			if(apple.whichTree == whichTree){
				fullApples.RemoveAt(i);
				apple.SetScale(0);
				ungrownApples.Add(apple);
				Singleton<StageController>.instance.DropCoins(1, new Vector2(apple.appleGO.transform.position.x, apple.appleGO.transform.position.y));
				Instantiate(appleSplatPSPrefab, apple.appleGO.transform.position, Quaternion.identity);
				AudioController.instance.PlaySound( Random.value < 0.5f ? SoundEnum.MenuClickDeep : SoundEnum.MenuCancel, apple.appleGO.transform.position, 1f);
			}
		}
	}

	// Every few seconds start growing another random apple.
	IEnumerator StartApplesGrowing(){
		while(true){
			// 1 - to 5 seconds
			yield return new WaitForSeconds(Random.Range(1f, 5f));
			if(ungrownApples.Count > 0){
				int which = Random.Range(0, ungrownApples.Count);
				AppleObject nextApple = ungrownApples[which];
				growingApples.Enqueue(nextApple);
				ungrownApples.RemoveAt(which);
			}
		}
	}

	// Every so often, grow the first apple from the queue.
	IEnumerator GrowApples(){
		while(true){
			if(growingApples.Count > 0){
				// The wait shrinks as the queue grows, so each apple still gets one step about
				// every 2 seconds. With 4 queued apples each step waits 0.5 s and a full pass
				// takes 2 s, so an apple with maxScale 10 takes about 20 s to fill.
				float waitTime = 2f / growingApples.Count;
				yield return new WaitForSeconds(waitTime);
				AppleObject growApple = growingApples.Dequeue();
				growApple.IncreaseScale();
				if(growApple.currentScale >= growApple.maxScale){
					if(growApple.whichTree == 1){
						tree1.gameObject.GetComponent<BoxCollider>().enabled = true;
					}else if(growApple.whichTree == 2){
						tree2.gameObject.GetComponent<BoxCollider>().enabled = true;
					}else if(growApple.whichTree == 3){
						tree3.gameObject.GetComponent<BoxCollider>().enabled = true;
					}
					fullApples.Add(growApple);
				}else{
					growingApples.Enqueue(growApple);
				}

			}else{
				yield return new WaitForSeconds(5f);
			}
		}
	}

	[System.Serializable]
	public class AppleObject{
		public GameObject appleGO;
		public int whichTree;
		public int maxScale = 10;
		public int currentScale;

		public void IncreaseScale(){
			currentScale++;
			if(currentScale > maxScale){
				currentScale = maxScale;
			}
			SetScale(currentScale);
		}

		public void SetScale(int scale){
			currentScale = scale;
			// Multiplying by 1f forces float division; with ints, 5/10 would give 0. Scale 5 of
			// maxScale 10 sets localScale to 0.5 on all axes.
			float percent = (currentScale * 1f) / (maxScale * 1f);
			appleGO.transform.localScale = percent * Vector3.one;
		}
	}
}
