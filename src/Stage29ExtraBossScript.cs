using UnityEngine;

public class Stage29ExtraBossScript : MonoBehaviour {
public GameObject bossContainer;
BossScript bossScript;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
