/*
 * Runs an endless cycle for two tunnels that take turns popping out. A tunnel grows from its small
 * scale and drops 0.8 in local y, then retracts, and each retraction spawns a doll below it with a
 * pop sound. The doll slides 4 units left and is destroyed after dollTime. The coroutine splits
 * each half-cycle of tunnelTime/2 into one eighth of tunnelTime before the doll moves and three
 * eighths after.
 */
using UnityEngine;
using System.Collections;

public class Stage28BackTunnelBelt : MonoBehaviour {

	public GameObject tunnelOne;
	Vector3 t1StartPos;
	Vector3 t1EndPos;

	public GameObject tunnelTwo;
	Vector3 t2StartPos;
	Vector3 t2EndPos;
	Vector3 smallScale;

	public GameObject doll;
	Vector3 t1DollStartPos;
	Vector3 t2DollStartPos;

	public float tunnelTime = 2f;
	public float dollTime = 1f;
	
	// Use this for initialization
	void Start () {
		t1StartPos = tunnelOne.transform.localPosition;
		t1EndPos = t1StartPos;
		t1EndPos.y -= 0.8f;
		t2StartPos = tunnelTwo.transform.localPosition;
		t2EndPos = t2StartPos;
		t2EndPos.y -= 0.8f;
		// Doll spawn points come from the extended positions, 1.05 lower and moved slightly in z,
		// with a different z offset for each tunnel.
		t1DollStartPos = t1EndPos;
		t1DollStartPos.y -= 1.05f;
		t1DollStartPos.z += 0.04f;
		t2DollStartPos = t2EndPos;
		t2DollStartPos.y -= 1.05f;
		t2DollStartPos.z += 0.06f;
		// Tunnel one's starting scale serves as the retracted size for both tunnels.
		smallScale = tunnelOne.transform.localScale;
		StartCoroutine("Tunnels");
	}
	
	IEnumerator Tunnels(){
		tunnelOne.transform.localPosition = t1StartPos;
		tunnelOne.transform.localScale = smallScale;
		GHTool.MoveTo(tunnelOne,t1EndPos,(tunnelTime/2f),0,EZAnimation.EASING_TYPE.QuarticIn,null,null);
		GHTool.ScaleTo(tunnelOne, Vector3.one,(tunnelTime/2f));
		// Waiting half the tunnel time lets tunnel one finish extending before the loop begins.
		yield return new WaitForSeconds(tunnelTime/2f);
		while (true){
		GHTool.MoveTo(tunnelOne,t1StartPos,(tunnelTime/2f),0,EZAnimation.EASING_TYPE.QuarticOut,null,null);
		GHTool.ScaleTo(tunnelOne,smallScale,(tunnelTime/2f));
		//Doll
		GameObject dollGO = Instantiate(doll, Vector3.zero,Quaternion.identity) as GameObject;
		dollGO.transform.parent = gameObject.transform;
		dollGO.transform.localPosition = t1DollStartPos;
		AudioController.instance.PlaySound(SoundEnum.soundHeartPop,0.01f);
		//T2 out
		tunnelTwo.transform.localPosition = t2StartPos;
		tunnelTwo.transform.localScale = smallScale;
		GHTool.MoveTo(tunnelTwo,t2EndPos,(tunnelTime/2f),0,EZAnimation.EASING_TYPE.QuadraticIn,null,null);
		GHTool.ScaleTo(tunnelTwo, Vector3.one,(tunnelTime/2f));
		// With tunnelTime 2, the doll waits 0.25 s before sliding and then 0.75 s more, so each
		// half of the loop lasts 1 s, matching the 1 s tunnel tweens.
		yield return new WaitForSeconds(tunnelTime/8f);
	
		GHTool.MoveBy(dollGO,Vector3.left * 4,dollTime);
		AutoDestroyObject des = dollGO.AddComponent<AutoDestroyObject>();	
		des.destroyTime = dollTime;
		yield return new WaitForSeconds((tunnelTime/8f)*3f);
		// Tunnel two retracts while tunnel one is reset and extended again, so one tunnel is
		// coming out as the other goes in.
		GHTool.MoveTo(tunnelTwo,t2StartPos,(tunnelTime/2f),0,EZAnimation.EASING_TYPE.QuarticOut,null,null);
		GHTool.ScaleTo(tunnelTwo, smallScale,(tunnelTime/2f));	
		GameObject doll2GO = Instantiate(doll, Vector3.zero,Quaternion.identity) as GameObject;
		doll2GO.transform.parent = gameObject.transform;
		doll2GO.transform.localPosition = t2DollStartPos;
		AudioController.instance.PlaySound(SoundEnum.soundHeartPop,0.01f);
		tunnelOne.transform.localPosition = t1StartPos;
		tunnelOne.transform.localScale = smallScale;
		GHTool.MoveTo(tunnelOne,t1EndPos,(tunnelTime/2f),0,EZAnimation.EASING_TYPE.QuarticIn,null,null);
		GHTool.ScaleTo(tunnelOne, Vector3.one,(tunnelTime/2f));
		yield return new WaitForSeconds(tunnelTime/8f);
		GHTool.MoveBy(doll2GO,Vector3.left * 4,dollTime);
		AutoDestroyObject des2 = doll2GO.AddComponent<AutoDestroyObject>();
		des2.destroyTime = dollTime;
		yield return new WaitForSeconds((tunnelTime/8f)*3f);
		}
	}
}
