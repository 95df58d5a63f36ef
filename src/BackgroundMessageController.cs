/*
 * Awake connects to the messaging server under the account's login name, and Start raises
 * OnConnected. Each Update drains every queued server event: disconnects and room expiry raise
 * their actions, and every other event is read into a Message and handed to Deliver, as a callback
 * kind for request answers or as a plain message. Deliver finds the live MessagingMonoBehavior
 * objects and invokes each handler method whose attributes accept both the incoming kind and the
 * message's type. Room creation and joining first call Identify, which reconnects if the login
 * name has changed since.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using MiniJSON;
using Messaging;

/// <summary>
/// Client of the real-time messaging server (multiplayer rooms). Room messages and request answers go to
/// the MessagingMonoBehavior handlers that accept their type.
/// </summary>
public class BackgroundMessageController : Singleton<BackgroundMessageController>
{
	public Action OnConnected;
	public Action OnDisconnected;
	public Action OnRoomExpired;

	private MessagingConnection connection;
	// The answers to room requests, by their type.
	private static Dictionary<string, BackgroundMessageInTypes> callbackTypes = new Dictionary<string, BackgroundMessageInTypes>
	{
		{ "create_room", BackgroundMessageInTypes.createRoom },
		{ "join_room", BackgroundMessageInTypes.joinRoom },
		{ "leave_room", BackgroundMessageInTypes.leaveRoom }
	};
	// Handler methods of each MessagingMonoBehavior type, found once.
	private static Dictionary<Type, List<MethodInfo>> handlers = new Dictionary<Type, List<MethodInfo>>();

	protected override void Awake()
	{
		base.Awake();
		connection = MessagingServer.Connect(AccountModel.instance.loginName);
	}

	private void Start()
	{
		if (OnConnected != null)
		{
			OnConnected();
		}
	}

	private void OnDestroy()
	{
		connection.Close();
	}

	private void Update()
	{
		ServerEvent serverEvent;
		// Draining the whole queue each frame runs every handler inside Update, in the order the
		// server events arrived.
		while ((serverEvent = connection.Receive()) != null)
		{
			if (serverEvent.Event == ServerEvent.Disconnected)
			{
				if (OnDisconnected != null)
				{
					OnDisconnected();
				}
			}
			else if (serverEvent.Event == ServerEvent.RoomExpired)
			{
				if (OnRoomExpired != null)
				{
					OnRoomExpired();
				}
			}
			else
			{
				Dictionary<string, object> frame = serverEvent.Read();
				Message message = new Message();
				message.From = frame["from"] as string;
				message.To = frame["to"] as string;
				message.Room = frame["room"] as string;
				message.Type = frame["type"] as string;
				message.Data = frame["data"];
				// A Callback maps the request's type, such as join_room, to its answer kind; any
				// other event is delivered as a plain message.
				Deliver(serverEvent.Event == ServerEvent.Callback ? callbackTypes[message.Type] : BackgroundMessageInTypes.message, message);
			}
		}
	}

	public bool IsConnected()
	{
		return connection.IsConnected;
	}

	public void CreateRoom(RoomOptions options)
	{
		Identify();
		connection.CreateRoom(ToSettings(options));
	}

	public void JoinRoom(string roomID)
	{
		Identify();
		connection.JoinRoom(roomID);
	}

	public void JoinRandomRoom(RoomOptions options)
	{
		Identify();
		connection.JoinRandomRoom(ToSettings(options));
	}

	/// <summary>
	/// The server answers a leave with leave_room even when the client is in no room.
	/// </summary>
	public void LeaveRoom(string roomID, bool flag)
	{
		connection.LeaveRoom(roomID);
	}

	/// <summary>
	/// The options of a room the player is in, else null.
	/// </summary>
	public RoomOptions GetRoomOptions(string roomID)
	{
		RoomSettings settings = connection.GetRoomSettings(roomID);
		if (settings == null)
		{
			return null;
		}
		RoomOptions options = new RoomOptions();
		options.MaxUsers = settings.MaxUsers;
		options.Expiration = settings.Expiration;
		options.TrackUsers = settings.TrackUsers;
		options.NotifyFriends = settings.NotifyFriends;
		options.UseHost = settings.UseHost;
		options.Type = settings.Type;
		return options;
	}

	public void EmitMessage(BackgroundMessageOutTypes type, Message message)
	{
		connection.Send(ToFrame(message), true);
	}

	/// <summary>
	/// The server may drop these on the way.
	/// </summary>
	public void EmitUnrelievableMessage(BackgroundMessageOutTypes type, Message message)
	{
		connection.Send(ToFrame(message), false);
	}

	// A player who logs in after the start takes part in rooms under the new name.
	private void Identify()
	{
		// Only room creation and joining check the name; leaving and sending go over whatever
		// connection is open.
		if (connection.LoginName != AccountModel.instance.loginName)
		{
			connection.Close();
			connection = MessagingServer.Connect(AccountModel.instance.loginName);
		}
	}

	private void Deliver(BackgroundMessageInTypes type, Message message)
	{
		// Unity's FindObjectsOfType returns only components on active objects, so an inactive
		// receiver gets nothing.
		foreach (MessagingMonoBehavior receiver in FindObjectsOfType<MessagingMonoBehavior>())
		{
			foreach (MethodInfo handler in GetHandlers(receiver.GetType()))
			{
				// Never null: GetHandlers keeps only methods that carry AcceptType.
				AcceptTypeAttribute acceptType = handler.GetCustomAttribute<AcceptTypeAttribute>();
				BackgroundMessageInTypes[] inTypes;
				if (type == BackgroundMessageInTypes.message)
				{
					AcceptMessageAttribute accept = handler.GetCustomAttribute<AcceptMessageAttribute>();
					inTypes = accept != null ? accept.types : null;
				}
				else
				{
					AcceptCallbackAttribute accept = handler.GetCustomAttribute<AcceptCallbackAttribute>();
					inTypes = accept != null ? accept.types : null;
				}
				// A handler runs only when its AcceptMessage or AcceptCallback list holds the kind
				// and its AcceptType list holds the message's type string; for example, a handler
				// marked AcceptCallback(joinRoom) and AcceptType("join_room") gets the join
				// answer.
				if (inTypes == null || Array.IndexOf(inTypes, type) < 0 || Array.IndexOf(acceptType.types, message.Type) < 0)
				{
					continue;
				}
				try
				{
					// Handlers must take exactly a BackgroundMessageInTypes and a Message, in that
					// order.
					handler.Invoke(receiver, new object[] { type, message });
				}
				catch (TargetInvocationException e)
				{
					// Invoke wraps a handler's exception; logging the inner one lets the remaining
					// handlers still run.
					Debug.LogException(e.InnerException);
				}
			}
		}
	}

	/// <summary>
	/// Built once per concrete type and cached in the static handlers map. Methods of the type and
	/// its bases are scanned, derived first, stopping before MessagingMonoBehavior itself, whose
	/// own methods are never picked up.
	/// </summary>
	private static List<MethodInfo> GetHandlers(Type type)
	{
		List<MethodInfo> found;
		if (!handlers.TryGetValue(type, out found))
		{
			found = new List<MethodInfo>();
			for (Type t = type; t != typeof(MessagingMonoBehavior); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.GetCustomAttribute<AcceptTypeAttribute>() != null)
					{
						found.Add(method);
					}
				}
			}
			handlers[type] = found;
		}
		return found;
	}

	/// <summary>
	/// The same six fields are copied here and in GetRoomOptions; a new room field needs both.
	/// </summary>
	private static RoomSettings ToSettings(RoomOptions options)
	{
		RoomSettings settings = new RoomSettings();
		settings.MaxUsers = options.MaxUsers;
		settings.Expiration = options.Expiration;
		settings.TrackUsers = options.TrackUsers;
		settings.NotifyFriends = options.NotifyFriends;
		settings.UseHost = options.UseHost;
		settings.Type = options.Type;
		return settings;
	}

	/// <summary>
	/// The frame carries the same five keys that Update reads from incoming frames.
	/// </summary>
	private static string ToFrame(Message message)
	{
		Dictionary<string, object> frame = new Dictionary<string, object>();
		frame["from"] = message.From;
		frame["to"] = message.To;
		frame["room"] = message.Room;
		frame["type"] = message.Type;
		frame["data"] = message.Data;
		return Json.Serialize(frame);
	}
}
