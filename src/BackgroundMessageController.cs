using UnityEngine;
using System;

/// <summary>
/// Client of the real-time messaging server (rooms of up to a few players exchanging messages). The server
/// is not part of this program and no transport to it is built here: the client stays offline, so it never
/// raises OnConnected, room requests get no answer and emitted messages go nowhere.
/// </summary>
public class BackgroundMessageController : Singleton<BackgroundMessageController>
{
	public Action OnConnected;
	public Action OnDisconnected;
	public Action OnRoomExpired;

	public bool IsConnected()
	{
		return false;
	}

	public void CreateRoom(RoomOptions options)
	{
		Debug.Log("GH: Messaging offline, cannot create a room");
	}

	public void JoinRoom(string roomID)
	{
		Debug.Log("GH: Messaging offline, cannot join room " + roomID);
	}

	public void JoinRandomRoom(RoomOptions options)
	{
		Debug.Log("GH: Messaging offline, cannot join a random room");
	}

	public void LeaveRoom(string roomID, bool flag)
	{
	}

	// Offline, no room is ever created or joined.
	public RoomOptions GetRoomOptions(string roomID)
	{
		return null;
	}

	public void EmitMessage(BackgroundMessageOutTypes type, Message message)
	{
	}

	public void EmitUnrelievableMessage(BackgroundMessageOutTypes type, Message message)
	{
	}
}
