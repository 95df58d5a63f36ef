/*
 * Drops from its spawn point to a ground height chosen by device, plays an impact effect and
 * sound, waits, rises back and is destroyed, all scheduled with Invoke. With the defaults it hits
 * at 0.75 s, rises at 1.25 s and is destroyed at 2.25 s.
 */
using UnityEngine;

public class ThwompWeaponScript : WeaponScript {

	
	public float downTime = 0.75f;
	public float stayTime = 0.5f;
	public float upTime = 1.0f;
	private Vector3 startPos;
	private Vector3 endPos;
	public GameObject hitGroundPS;

	public override void InitWeapon (int weaponLevel){
		base.InitWeapon(weaponLevel);
		
		startPos = transform.position;
		endPos = startPos;
		if(GameModel.IsIPad()){
			endPos.y = -5.6f;
		}else{
			endPos.y = -3.8f;
		}
		
		
		GHTool.MoveTo(gameObject, endPos, downTime, 0);
		
		Invoke("Hit", downTime);
		Invoke("MoveUp", downTime + stayTime);
	}
	
	void Hit(){
		Vector3 pos = transform.position;
		pos.z -= 0.1f;
		// The impact effect sits 0.7 below the thwomp and 0.1 toward negative z.
		pos.y -= 0.7f;
		GameObject ps = Instantiate(hitGroundPS, pos , Quaternion.identity) as GameObject;
		AudioController.instance.PlaySound(SoundEnum.CloudSwordHitGround, transform.position);
	}
	
	void MoveUp(){
		GHTool.MoveTo(gameObject, startPos, upTime, 0);
		Invoke("Done", upTime);
	}
	
	public void Done(){
		DestroyWeapon();
	}
}
