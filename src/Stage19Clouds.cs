/*
 * Drifts the cloud sprites by (0.2, -0.1) every 0.33 s. A cloud that falls below y 2.5 jumps back
 * 10 left and 5 up and takes a random sprite from Stage19Cloud1 to 3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage19Clouds : MonoBehaviour {

	public List<tk2dSprite> clouds;

	void Start(){
		StartCoroutine(MoveClouds());
	}

	IEnumerator MoveClouds(){
		while(true){
			yield return new WaitForSeconds(0.33f);
			foreach(tk2dSprite cloud in clouds){
				cloud.transform.position += new Vector3(0.2f, -0.1f, 0f);
				if(cloud.transform.position.y < 2.5f){
					cloud.transform.position -= 50 * new Vector3(0.2f, -0.1f, 0f);
					cloud.SetSprite("Stage19Cloud" + Random.Range(1, 4).ToString());
				}
			}
		}
	}
}
