/*
 * Animates a background conveyor. A line spawns every beltGapTime, and a doll spawns every two
 * gaps, offset by half a gap. Each is parented here, tweened from start to end over fullBeltTime
 * and destroyed when it arrives.
 */
using UnityEngine;

public class Stage28BackBelt : MonoBehaviour {
public GameObject beltLine;
public GameObject beltDoll;
public Vector3 startPos  = new Vector3(0,0,-0.01f);
public Vector3 endPos = new Vector3(0,0,-0.01f);
public float beltGapTime = 1f;
public float fullBeltTime = 5f;
Vector3 dollStartPos;
Vector3 dollEndPos;
public float endRotation = -30f;
	// Use this for initialization
	void Start () {
		dollStartPos = startPos;
		dollEndPos = endPos;
	// Dolls ride 0.4 above the line path, so they sit above the belt lines.
	dollStartPos.y += 0.4f;
	dollEndPos.y += 0.4f;
	InvokeRepeating ("SendALine",0.0f,beltGapTime);
	// With a 1-second gap, lines go out at 0, 1, 2 and so on, and dolls at 0.5, 2.5, 4.5, so each
	// doll lands between two lines.
	InvokeRepeating("SendADoll",beltGapTime/2f,(beltGapTime * 2f));
	}
	
	void SendALine(){
		GameObject temp = Instantiate(beltLine, Vector3.zero,Quaternion.identity) as GameObject;
		temp.transform.parent = gameObject.transform;
		temp.transform.localPosition = startPos;
		GHTool.MoveTo(temp,endPos,fullBeltTime);
		// Only lines turn toward endRotation; dolls keep their spawn rotation.
		GHTool.RotateTo(temp,new Vector3(0,0,endRotation),fullBeltTime);
		AutoDestroyObject dest = temp.AddComponent<AutoDestroyObject>();
		dest.destroyTime = fullBeltTime;
	}
	
	void SendADoll(){
		GameObject temp = Instantiate(beltDoll, Vector3.zero,Quaternion.identity) as GameObject;
		temp.transform.parent = gameObject.transform;
		temp.transform.localPosition = dollStartPos;
		GHTool.MoveTo(temp,dollEndPos,fullBeltTime);
		AutoDestroyObject dest = temp.AddComponent<AutoDestroyObject>();
		dest.destroyTime = fullBeltTime;
	}
}
