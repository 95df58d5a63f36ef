/*
 * Replays one remote player's touches on this device. Each incoming TouchMessage is routed to a
 * TouchSimulator for its touch index, created on first use, and all of this player's simulators
 * drive one ProxyWeaponController added to the multiplayer controller's object. Moves and ends are
 * followed only for touch IDs this player began. ClearTouches ends every active simulator, and
 * Destroy removes the simulators and the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkPlayer {
	
	/// <summary>
	/// A static counter shared by all instances. Each constructor takes the next value, starting at
	/// 1, so every player created in a run gets a distinct PlayerID.
	/// </summary>
	private static int _PlayerID = 1;
	public string FriendCode{ get; private set; }
	public int PlayerID{ get; private set; }
	private Dictionary<int, TouchSimulator> touchSimulators = new Dictionary<int, TouchSimulator>();
	private HashSet<string> activeTouchIDs = new HashSet<string>();
	public ProxyWeaponController WeaponController{ get; private set; }
	
	public NetworkPlayer(string friendCode){
		this.FriendCode = friendCode;
		this.WeaponController = MultiplayerController.instance.gameObject.AddComponent<ProxyWeaponController>();
		this.PlayerID = _PlayerID++;
	}
	
	/// <summary>
	/// A begin registers the touch ID. A move or end for an ID that never began, or that has
	/// already ended, is dropped here.
	/// </summary>
	public void Process(TouchMessage touchMessage){
		if(touchMessage.TouchType == "touch_began"){
			activeTouchIDs.Add(touchMessage.TouchID);
		}else if(!activeTouchIDs.Contains(touchMessage.TouchID)){
			return;
		}
		
		if(!touchSimulators.ContainsKey(touchMessage.TouchIndex)){
			touchSimulators[touchMessage.TouchIndex] = (Object.Instantiate(TouchSimulator.simulatorPrefab, touchMessage.Position, Quaternion.identity) as GameObject).GetComponent<TouchSimulator>();
			// The simulated touch ID is the index offset by PlayerID times 100, so player 2's
			// index 3 becomes 203. This keeps players apart while indices stay below 100.
			touchSimulators[touchMessage.TouchIndex].Init((touchMessage.TouchIndex + PlayerID * 100), WeaponController);
		}
		
		if(touchMessage.TouchType == "touch_began"){
			touchSimulators[touchMessage.TouchIndex].transform.position = touchMessage.Position;
			touchSimulators[touchMessage.TouchIndex].SetTouchedObject(touchMessage.TouchedObject, touchMessage.LoginName);
			touchSimulators[touchMessage.TouchIndex].TouchAction(TouchType.Began);
			touchSimulators[touchMessage.TouchIndex].gameObject.SetActive(true);
		}else if(touchMessage.TouchType == "touch_moved"){
			touchSimulators[touchMessage.TouchIndex].Sync(touchMessage.Position);
		}else if(touchMessage.TouchType == "touch_ended"){
			touchSimulators[touchMessage.TouchIndex].transform.position = touchMessage.Position;
			touchSimulators[touchMessage.TouchIndex].TouchAction(TouchType.Ended);
			touchSimulators[touchMessage.TouchIndex].gameObject.SetActive(false);
			
			activeTouchIDs.Remove(touchMessage.TouchID);
		}
	}
	
	/// <summary>
	/// Sends Ended only to simulators still active, then hides them. The simulators are kept for
	/// reuse by later touches.
	/// </summary>
	public void ClearTouches(){
		activeTouchIDs.Clear();
		foreach(TouchSimulator touchSimulator in touchSimulators.Values){
			if(touchSimulator.gameObject.activeSelf){
				touchSimulator.TouchAction(TouchType.Ended);
				touchSimulator.gameObject.SetActive(false);
			}
		}
	}
	
	public void Destroy(){
		foreach(short touchIndex in touchSimulators.Keys){
			TouchSimulator touchSimulator = touchSimulators[touchIndex];
			
			// Destroys each simulator's GameObject, then the weapon controller component.
			Object.Destroy(touchSimulator.gameObject);
		}
		
		Object.Destroy(WeaponController);
	}
}
