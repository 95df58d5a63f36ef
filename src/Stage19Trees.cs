/*
 * Sways all the tree sprites together. Every 0.33 s a shared x and y angle moves by rotAmount,
 * then pauses 0.1 s and reverses at maxRot or minRot. By default it steps by 2 between 18 and -16.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage19Trees : MonoBehaviour {

	public List<tk2dSprite> trees;
	public int rotAmount = 2;
	private int currentRot;
	public int maxRot = 18;
	public int minRot = -16;

	void Start(){
		StartCoroutine(MoveTrees());
	}

	IEnumerator MoveTrees(){
		while(true){
			yield return new WaitForSeconds(0.33f);
			currentRot += rotAmount;
			foreach(tk2dSprite tree in trees){
				tree.transform.localRotation = Quaternion.Euler(new Vector3(currentRot, currentRot, 0f));
			}
			if(currentRot >= maxRot){
				yield return new WaitForSeconds(0.1f);
				rotAmount *= -1;
			}
			if(currentRot <= minRot){
				yield return new WaitForSeconds(0.1f);
				rotAmount *= -1;
			}
		}
	}
}
