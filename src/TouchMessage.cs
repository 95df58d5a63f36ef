/*
 * Carries one touch event between players in a room. ToMessage packs position, ID, index and an
 * optional touched object into a Message, and Send emits it. Parse rebuilds a TouchMessage from a
 * received Message, taking the sender and room from the message fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchMessage {

	public string Room{ get; private set; }
	public string LoginName{ get; private set; }
	public Vector3 Position{ get; private set; }
	public string TouchID{ get; private set; }
	public int TouchIndex{ get; private set; }
	public string TouchType{ get; private set; }
	public string TouchedObject{ get; private set; }
	
	public TouchMessage(string room, string loginName, Vector3 position, string touchID, int touchIndex, string touchType, string touchedObject){
		this.Room = room;
		this.LoginName = loginName;
		this.Position = position;
		this.TouchID = touchID;
		this.TouchIndex = touchIndex;
		this.TouchType = touchType;
		this.TouchedObject = touchedObject;
	}
	
	public void Send(){
		Message msg = ToMessage();
		
		// Begin and end events go through EmitMessage, and every other type goes through
		// EmitUnrelievableMessage.
		if(TouchType == "touch_began" || TouchType == "touch_ended"){
			Singleton<BackgroundMessageController>.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, msg);
		} else {
			Singleton<BackgroundMessageController>.instance.EmitUnrelievableMessage(BackgroundMessageOutTypes.sendRoomMessage, msg);
		}
	}
	
	public Message ToMessage(){
		Message message = new Message();
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		message.From = this.LoginName;
		message.To = this.Room;
		message.Room = this.Room;
		
		data["x"] = this.Position.x;
		data["y"] = this.Position.y;
		// TouchID must parse as a float here, or float.Parse throws. The index is narrowed to
		// short.
		data["ID"] = float.Parse(this.TouchID);
		data["index"] = (short)this.TouchIndex;
		
		if(!string.IsNullOrEmpty(this.TouchedObject)){
			data["touchedObj"] = this.TouchedObject;
		}
		
		message.Data = data;
		message.Type = this.TouchType;
		
		return message;
	}
	
	public static TouchMessage Parse(Message message){
		Dictionary<string, object> data = message.GetData<Dictionary<string, object>>();
		
		// x and y come from the data and z is fixed at -10, whatever the sender's z was.
		Vector3 position = new Vector3(float.Parse(data["x"].ToString()), float.Parse(data["y"].ToString()), -10f);
		int touchIndex = int.Parse(data["index"].ToString());
		// The received ID is prefixed with the index, so index 2 and ID 7 give "2:7".
		// NetworkPlayer uses this string to track active touches.
		string touchId = touchIndex + ":" + data["ID"].ToString();
		// Null when the key is absent, which pairs with ToMessage leaving the key out for a null
		// or empty object.
		string touchedObj = (data.ContainsKey("touchedObj") ? data["touchedObj"].ToString() : null);
		
		return new TouchMessage(message.Room, message.From, position, touchId, touchIndex, message.Type, touchedObj);
	}
	
	public override string ToString ()
	{
		return string.Format ("[TouchMessage: LoginName={0}, Position={1}, TouchIndex={2}, TouchType={3}, TouchedObject={4}], TouchID={5}]", 
			LoginName, 
			Position, 
			TouchIndex, 
			TouchType,
			TouchedObject,
			TouchID);
	}
}
