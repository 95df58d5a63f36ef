/*
 * Stands in for one remote touch. Each frame it glides between synced positions and reports itself
 * as a proxy touch to the TouchController, the touched object and the weapon controller.
 * NetworkPlayer instantiates it from a prefab loaded from Resources, calls Init, and then calls
 * SetTouchedObject, Sync and TouchAction as messages arrive.
 */
using UnityEngine;

public class TouchSimulator : MonoBehaviour {

	private ProxyWeaponController weaponController;
	private static GameObject _simulatorPrefab = null;
	/// <summary>
	/// Loaded on first access and cached afterwards. If the cache is null again, the next access
	/// reloads it.
	/// </summary>
	public static GameObject simulatorPrefab{
		get{
			if(_simulatorPrefab == null){
				_simulatorPrefab = Resources.Load<GameObject>("TouchSimulator");
			}
			return _simulatorPrefab;
		}
	}
	
	private int touchID;
	private TouchableObject touchedObject;
	private Vector3 syncStartPosition = Vector3.zero;
	private Vector3 syncEndPosition = Vector3.zero;
	private float lastSynchronizationTime = 0f;
	private float syncDelay = 0f;
	private float syncTime = 0f;
	
	/// <summary>
	/// Moves from start to end over the time that passed between the last two syncs, so with syncs
	/// 0.1 s apart it reaches the end after 0.1 s. Lerp clamps at the end point. Moved is reported
	/// every frame while the object is active.
	/// </summary>
	void Update () {
		syncTime += Time.deltaTime;
		
		transform.position = Vector3.Lerp(syncStartPosition, syncEndPosition, syncTime / syncDelay);
		TouchAction(TouchType.Moved);
	}
	
	/// <summary>
	/// Both ends are set to the current position, so the touch holds still until the first Sync.
	/// The sync clock starts here.
	/// </summary>
	void OnEnable(){
		lastSynchronizationTime = Time.time;
		syncEndPosition = transform.position;
		syncStartPosition = transform.position;
	}
	
	/// <summary>
	/// Clears the target so a later touch that finds no object does not hit the previous one.
	/// </summary>
	void OnDisable(){
		touchedObject = null;
	}
	
	public void Init(int touchID, ProxyWeaponController weaponController){
		this.touchID = touchID;
		this.weaponController = weaponController;
	}
	
	public void SetTouchedObject(string touchedObjString, string sender){
		if(string.IsNullOrEmpty(touchedObjString)){
			return;
		}
		
		GameObject gameObj = null;
		
		// Expects "boss/nick/part". An empty nick means the sender's own boss, so "boss//head"
		// targets the sender's boss head. An unknown part leaves no target.
		if(touchedObjString.StartsWith("boss")){
			string[] parts = touchedObjString.Split('/');
			string nick = parts[1];
			
			if(string.IsNullOrEmpty(nick)){
				nick = sender;
			}
			
			BossScript boss = Singleton<BossController>.instance.GetBoss(nick);
			
			if(boss != null){
				string bossPartType = parts[2];
				
				switch(bossPartType){
					case "body":		gameObj = boss.body.gameObject;			break;
					case "head":		gameObj = boss.head.gameObject;			break;
					case "leftHand":	gameObj = boss.leftHand.gameObject;		break;
					case "rightHand":	gameObj = boss.rightHand.gameObject;	break;
					case "leftFoot":	gameObj = boss.leftFoot.gameObject;		break;
					case "rightFoot":	gameObj = boss.rightFoot.gameObject;	break;
				}
			}
			
		}else{
			gameObj = GameObject.Find(touchedObjString);
		}
		
		
		if(gameObj != null){
			this.touchedObject = gameObj.GetComponent<TouchableObject>();
		}
	}
	
	/// <summary>
	/// The glide duration is the time since the previous Sync, or since enable for the first one.
	/// </summary>
	public void Sync(Vector3 newPos){
		syncEndPosition = newPos;
		syncStartPosition = transform.position;
		
		syncTime = 0f;
		syncDelay = Time.time - lastSynchronizationTime;
		lastSynchronizationTime = Time.time;
	}
	
	/// <summary>
	/// Reports to the TouchController first, then to the touched object if one was found, then to
	/// the weapon controller, all with this touch's ID and current position.
	/// </summary>
	public void TouchAction(TouchType touchType){
		Singleton<TouchController>.instance.SetProxyTouch(touchID, touchType, transform.position);
		
		if(touchedObject != null){
			touchedObject.TouchAction(touchID, touchType, transform.position);
		}
		
		if(weaponController != null){
			weaponController.TouchAction(touchedObject, touchID, touchType, transform.position);
		}
	}
}
