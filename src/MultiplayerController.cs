using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using EvtaZo;
using MiniJSON;

/// <summary>
/// This class is used to handle multiplayer logics.
/// </summary>
public class MultiplayerController : MessagingMonoBehavior
{
	#region accessors

	public static MultiplayerController instance { get; private set; }
	/// <summary>
	/// Gets the room state. <seealso cref="RoomState"/>.
	/// </summary>
	/// <value>The room state.</value>
	public RoomState roomState;
	/// <summary>
	/// Gets a value indicating whether this GHS client is currently in a room.
	/// </summary>
	/// <value><c>true</c> if this instance is in room; otherwise, <c>false</c>.</value>
	public bool isInRoom
	{
		get
		{
			return currentRoomOptions != null;
		}
	}
	/// <summary>
	/// Gets the number of current player inside a room.
	/// </summary>
	/// <value>The player count.</value>
	public int playerCount
	{
		get
		{
			// Counts the local player plus every remote player; an empty room still reports 1, so
			// single player and a room with nobody else both give 1.
			return networkPlayers.Count + 1;
		}
	}
	/// <summary>
	/// Returns <c>true</c> if the room is full of player, <c>false</c> otherwise.
	/// </summary>
	/// <value><c>true</c> if this is full of player; otherwise, <c>false</c>.</value>
	public bool isRoomFull
	{
		get
		{
			return playerCount >= MAX_PLAYERS;
		}
	}
	/// <summary>
	/// Gets a value indicating whether random matching enabled.
	/// </summary>
	/// <value><c>true</c> if random matching enabled; otherwise, <c>false</c>.</value>
	public bool randomMatchingEnabled { get; private set; }

	#endregion

	#region member vars

	public const int MAX_PLAYERS = 3;
	public const int SEND_RATE = 10;
	
	string currentRoomId = string.Empty;
	RoomOptions currentRoomOptions = null;
	Action onJoinRoomSuccess = null;
	Action onJoinRoomFail = null;
	Action onLeaveRoom = null;
	Dictionary<int, float> lastSendTime = new Dictionary<int, float>(TouchController.MAX_TOUCHES);
	Dictionary<string, NetworkPlayer> networkPlayers = new Dictionary<string, NetworkPlayer>();
	HashSet<string> allDeadBosses = new HashSet<string>();
	Dictionary<int, string> allTouchIDs = new Dictionary<int, string>();
	float sendInterval;

	#endregion

	void Awake()
	{
		instance = this;
		// register events
		BackgroundMessageController.instance.OnConnected += OnSocketConnect;
		BackgroundMessageController.instance.OnDisconnected += OnSocketDisconnect;
		BackgroundMessageController.instance.OnRoomExpired += OnRoomExpire;
		GameController.instance.GameStateUpdatedDelegate += GameStateUpdatedHandler;
		GameController.instance.WeaponLevelChangedDelegate += WeaponLevelChangedHandler;
		GameController.instance.ChangeCustomizationDelegate += ChangeCustomizationHandler;
		BossController.instance.bossWokeUpDelegate += BossAwakeHandler;
		BossController.instance.bossDeathDelegate += BossDeathHandler;
		WeaponModel.instance.weaponCustomizationChangedDelegate += WeaponCustomizationChangedHandler;
		// set initial properties
		randomMatchingEnabled = false;
		sendInterval = 1.0f / MultiplayerController.SEND_RATE;
	}

	void OnDestroy()
	{
		// unregister events
		BackgroundMessageController.instance.OnConnected -= OnSocketConnect;
		BackgroundMessageController.instance.OnDisconnected -= OnSocketDisconnect;
		BackgroundMessageController.instance.OnRoomExpired -= OnRoomExpire;
		GameController.instance.GameStateUpdatedDelegate -= GameStateUpdatedHandler;
		GameController.instance.WeaponLevelChangedDelegate -= WeaponLevelChangedHandler;
		GameController.instance.ChangeCustomizationDelegate -= ChangeCustomizationHandler;
		BossController.instance.bossWokeUpDelegate -= BossAwakeHandler;
		BossController.instance.bossDeathDelegate -= BossDeathHandler;
		WeaponModel.instance.weaponCustomizationChangedDelegate -= WeaponCustomizationChangedHandler;
	}

	protected void GameStateUpdatedHandler(GameState newGameState)
	{
		if(newGameState == GameState.InGame)
		{
			// The room state is changed only when leaving None, so moving between in-game screens
			// does not start a new join.
			if(roomState == RoomState.None)
			{
				if(randomMatchingEnabled == true)
				{
					UpdateRoomState(RoomState.JoiningRandom);
					// While offline, the JoiningRandom state waits, and OnSocketConnect starts the
					// join once the socket connects.
					if(BackgroundMessageController.instance.IsConnected() == true) JoinRandomRoom();
				}
				else UpdateRoomState(RoomState.SinglePlayer);
			}
		}
		else
		{
			LeaveRoom();
            // LeaveRoom sets SinglePlayer; this then moves the state on to None.
            UpdateRoomState(RoomState.None);
        }
	}


	public void UpdateRoomState(RoomState newRoomState)
	{
		// The delegate fires only on a real change of state.
		if(newRoomState == roomState) return;
		roomState = newRoomState;
        if (GameController.instance.RoomStateUpdatedDelegate != null) {
            GameController.instance.RoomStateUpdatedDelegate(roomState);
        }
	}

	#region joining and leaving room

	/// <summary>
	/// Make the current GHS client join a friendly room. If room ID is provided, it will join the existing room, otherwise it creates a new friendly room.
	/// </summary>
	/// <param name="roomID">Room ID.</param>
	/// <param name="callback">Callback.</param>
	public void JoinFriendlyRoom(string roomID = null, Action<bool> callback = null)
	{
		if(isInRoom == true)
		{
			if(playerCount > 1)
			{
				// Leaving a room that others are in needs the player to confirm. Declining or
				// closing the panel reports false and keeps the current room.
				PanelModel.instance.CreateConfirmationPanel(
					(panelScript) => LeaveRoom(() => JoinFriendlyRoom(roomID, callback)),
					(panelScript) => {if(callback != null) callback(false);},
					(panelScript) => {if(callback != null) callback(false);},
					"You will leave the current room");
			}
			else LeaveRoom(() => JoinFriendlyRoom(roomID, callback));
		}
		else
		{
			// set listeners
			if(callback != null)
			{
				// The handlers are added with +=, so several pending requests all get the same
				// result.
				this.onJoinRoomSuccess += () => callback(true);
				this.onJoinRoomFail += () => callback(false);
			}
			UpdateRoomState(RoomState.JoiningFriendly);
			// An empty or null ID creates a new room instead of joining one.
			if(string.IsNullOrEmpty(roomID) == false) BackgroundMessageController.instance.JoinRoom(roomID);
			else
			{
				var options = new RoomOptions();
				options.TrackUsers = true;
				options.MaxUsers = MAX_PLAYERS;
				// Set to the largest int so that a friendly room does not expire on its own.
				options.Expiration = int.MaxValue;
				BackgroundMessageController.instance.CreateRoom(options);
			}
		}
	}
	
	/// <summary>
	/// Make this GHS client join a room with a goal to find other users to engage in multiplayer activities. If this client is in another room, it will
	/// leave the room and join the room with random matching.
	/// </summary>
	/// <param name="callback">Callback of type Action<bool>which will get called after the client is joined the room with <c>true</c> when 
	/// it works or <c>false</c> otherwise.</param>
	/// <remarks>
	/// Option <c>UseHost</c> is set to <c>false</c> so that user who created a match will not take the host's
	/// role if they have left the room. As a result, the oldest user in the room will get the host's role.
	/// </remarks>
	public void JoinRandomRoom(Action<bool> callback = null)
	{
		if(isInRoom == true)
		{
			if(playerCount > 1)
			{
				PanelModel.instance.CreateConfirmationPanel(
					(panelScript) => LeaveRoom(() => JoinRandomRoom(callback)),
					(panelScript) => {if(callback != null) callback(false);},
					(panelScript) => {if(callback != null) callback(false);},
					"You will leave the current room");
			}
			else LeaveRoom(() => JoinRandomRoom(callback));
		}
		else
		{
			var options = new RoomOptions();
			options.MaxUsers = MAX_PLAYERS;
			options.TrackUsers = true;
			// With no fixed host, the host role passes to the oldest user still in the room.
			options.UseHost = false;
			options.NotifyFriends = false; //Not notifying now since we wanted no notification going out yet
			// divided by CONST to avoid Evtazo's type identifying limit
			const int evtazoTypeLimit = 30;
			// The stage ID is reduced modulo 30 to fit the room-type limit. Stages 5 and 35 both
			// give "5", so their players can be matched into the same random room.
			int stageRemainder = ((int)StageController.instance.currentStage.stageID) % evtazoTypeLimit;
			options.Type = stageRemainder.ToString();
			// set listeners
			if(callback != null)
			{
				this.onJoinRoomSuccess += () => callback(true);
				this.onJoinRoomFail += () => callback(false);
			}
			UpdateRoomState(RoomState.JoiningRandom);
			BackgroundMessageController.instance.JoinRandomRoom(options);
		}
	}

	[AcceptCallback(BackgroundMessageInTypes.createRoom, BackgroundMessageInTypes.joinRoom)]
	[AcceptType("create_room", "join_room")]
	void ReceivedRoomCallback(BackgroundMessageInTypes type, Message message)
	{
		var data = message.GetData<Dictionary<string, object>>();
		var success = true;
		if(type == BackgroundMessageInTypes.createRoom)
		{
			if (GameModel.isTestMode) Debug.LogError("Room created: " + message.ToString());
			currentRoomId = message.Room;
			currentRoomOptions = BackgroundMessageController.instance.GetRoomOptions(currentRoomId);
		}
		else if(type == BackgroundMessageInTypes.joinRoom && data != null && 
		        data.ContainsKey("joined") && bool.Parse(data["joined"].ToString()) == true)
		{
			if (GameModel.isTestMode) Debug.LogError("Room joined: " + message.ToString());
			currentRoomId = message.Room;
			currentRoomOptions = BackgroundMessageController.instance.GetRoomOptions(currentRoomId);
			// remove unknown users from the user list
			if(data.ContainsKey("users"))
			{
				// Starts from every known remote player. Anyone still in the server's user list is
				// struck off, and the rest are removed as players who left while this client was
				// away.
				var leftUsers = new HashSet<string>(networkPlayers.Keys);
				var joinedUsers = (List<object>)data["users"];
				foreach(var joinedUser in joinedUsers)
				{
					var user = (Dictionary<string, object>)joinedUser;
					if(user.ContainsKey("login_name"))
					{
						leftUsers.Remove(user["login_name"].ToString());
					}
				}
				foreach(var leftUser in leftUsers)
				{
					RemoveNetworkPlayer(leftUser);
                    NotificationModel.instance.CreateNotification(leftUser + " has left the room.");
				}
			}
		}
		else
		{
			if (GameModel.isTestMode) Debug.LogError("Error join room: " + message.ToString());
			success = false;
		}
		if(success == true)
		{
			// in case of a match update, keep the state the same
			if(roomState == RoomState.JoiningFriendly) UpdateRoomState(RoomState.InFriendly);
			else if(roomState == RoomState.JoiningRandom) UpdateRoomState(RoomState.InRandom);
			// The success callback runs before the init message is sent. Both callbacks are
			// cleared below whatever the result, so each one fires at most once.
			if(onJoinRoomSuccess != null) onJoinRoomSuccess();
			SendInitInfo();
		}
		else
		{
			// A failed join leaves the room, which also sets single player, before the fail
			// callback runs.
			var onFail = onJoinRoomFail;
			LeaveRoom();
			if(onFail != null) onFail();
		}
		// Callbacks pile up through += across retries. Clearing them here stops one result from
		// reaching a later request.
		onJoinRoomSuccess = null;
		onJoinRoomFail = null;
	}

	/// <summary>
	/// Make this GHS client leave current room and start playing single player game.
	/// </summary>
	public void LeaveRoom(Action callback = null)
	{
		// send server request to leave room
		BackgroundMessageController.instance.LeaveRoom(currentRoomId, false);
		// remove all other network players
		var loginNames = new List<string>(networkPlayers.Keys);
		// The local login is skipped so the local player's own boss is not removed. The dictionary
		// is replaced just below, so skipped entries are dropped anyway.
		foreach(var loginName in loginNames) if(loginName != AccountModel.instance.loginName) RemoveNetworkPlayer(loginName);
		// reset member variables
		lastSendTime = new Dictionary<int, float>(TouchController.MAX_TOUCHES);
		networkPlayers = new Dictionary<string, NetworkPlayer>();
		allDeadBosses = new HashSet<string>();
		allTouchIDs = new Dictionary<int, string>();
		currentRoomId = string.Empty;
		currentRoomOptions = null;
		onJoinRoomSuccess = null;
		onJoinRoomFail = null;
		onLeaveRoom = null;
		// The callback is added after onLeaveRoom is reset, so it survives the reset and runs once
		// the server confirms the leave.
		if(callback != null) onLeaveRoom += callback;

		// Leaving always falls back to single player. Callers that mean to go further set another
		// state afterwards.
		UpdateRoomState(RoomState.SinglePlayer);
	}

	/// <summary>
	/// Processing server message response for leaving the current room.
	/// </summary>
	/// <param name="type">Message type.</param>
	/// <param name="message">Message content passed by server.</param>
	[AcceptCallback(BackgroundMessageInTypes.leaveRoom)]
	[AcceptType("leave_room")]
	void ReceivedLeaveRoomCallback(BackgroundMessageInTypes type, Message message)
	{
		if (this.onLeaveRoom != null)
		{ 
			onLeaveRoom ();
			onLeaveRoom = null;
		}
	}

	/// <summary>
	/// Start or stop random matching of GHS client. If the client is currently playing in a PvE or PvP game, the client will leave the game and join
	/// a new room with random match. If the client is playing in a single player mode, the client will start joining the room with random matching.
	/// On the other hand, if random matching is disabled, the client will leave current room and go to single player mode.
	/// </summary>
	/// <param name="isEnabled">If set to <c>true</c>, the client will join a room with random matching; otherwise the client will leave the current room
	/// and go to the single player mode.</param>
	/// <remarks>Use this method to be efficiently find other user into game without user updating the room ID constantly.</remarks>
	public void SetRandomMatching(bool isEnabled)
	{
		if(randomMatchingEnabled == isEnabled) return;
		randomMatchingEnabled = isEnabled;
		// Friendly states are left alone; turning random matching on or off does not pull the
		// player out of a friend's room.
		if(roomState == RoomState.SinglePlayer || roomState == RoomState.InRandom || roomState == RoomState.JoiningRandom)
		{
			if(isEnabled == true)
			{
				if(BackgroundMessageController.instance.IsConnected() == true) JoinRandomRoom();
				else UpdateRoomState(RoomState.JoiningRandom);
			}
			else LeaveRoom();
		}
	}

	#endregion

	public bool IsMessageFromSelf(Message message)
	{
		return message.From == AccountModel.instance.loginName;
	}

	public string GetCurrentRoomId()
	{
		return currentRoomId;
	}

	void OnSocketConnect()
	{
		// join the room as soon as it connects
		if(roomState == RoomState.JoiningRandom) JoinRandomRoom();
	}
	
	void OnSocketDisconnect()
	{
		foreach(var networkPlayer in networkPlayers.Values)
		{
			networkPlayer.ClearTouches();
		}
	}

	void OnRoomExpire()
	{
		// Saved before LeaveRoom, which overwrites roomState with SinglePlayer.
		var lastRoomState = roomState;
		LeaveRoom();
		if(lastRoomState == RoomState.InFriendly)
		{
			MapController.instance.LoadLastMap(false);
            PanelModel.instance.CreateAlertPanel("You were disconnected from room.", AlertPanelSize.Normal);
		}
		else if(lastRoomState == RoomState.InRandom)
		{
			PanelModel.instance.CreateAlertPanel(
				(panelScript) => JoinRandomRoom(),
                (panelScript) => JoinRandomRoom(),
				"You were disconnected from room.");
		}
	}

	#region initial player communication

	[AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("join_room")]
	void OnUserJoined(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true) return;
		// A new arrival is sent this client's state directly, not to the whole room.
		SendInitInfo(message.From);
	}

	/// <summary>
	/// Processing message response from the server that a networked user left the room.
	/// </summary>
	/// <param name="type">Server message type.</param>
	/// <param name="message">Server message content passed from the networked user.</param>
	[AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("leave_room")]
	void OnUserLeaveRoom(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true) return;
		RemoveNetworkPlayer(message.From);
        NotificationModel.instance.CreateNotification(message.From + " has left the room.");
	}

	[AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("disconnected_from_room")]
	void OnDisconnectedFromRoom(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true) return;
		// GetNetworkPlayer creates the player if it is not known, so a disconnect notice from an
		// unknown sender adds that player.
		GetNetworkPlayer(message.From).ClearTouches();
	}

	public void SendInitInfo(string target = null)
	{
		// init message
		var initMessage = new Message();
		initMessage.From = AccountModel.instance.loginName;
		initMessage.Room = currentRoomId;
		initMessage.Type = "init_player";
		// prepare info
		Dictionary<string, object> info = new Dictionary<string, object>();
		// hero info
		var weaponController = WeaponController.instance.currentWeaponManager;
		if(weaponController != null)
		{
			info.Add("WeaponID", (int)weaponController.weaponID);
			info.Add("WeaponLV", (int)WeaponModel.instance.GetWeaponLevel(weaponController.weaponID));
			info.Add("WeaponCustID", (int)WeaponModel.instance.GetCustomization(weaponController.weaponID));
		}
		// boss info
		var bossScript = BossController.instance.GetLocalBoss();
		// check if the boss is dead or alive
		if(bossScript.bossDead == true)
		{
			// Seconds left until this boss wakes, measured from now. Example: wake-up time 30,
			// killed 12 seconds ago, sends 18. Receivers rebuild the kill time from it on their
			// own clock.
			var reviveTime = bossScript.GetCurrentWakeUpTime() - (Time.time - bossScript.lastKillTime);
			info.Add("reviveTime", reviveTime);
		}
		else info.Add("hp", bossScript.currentHP);
		// boss customization
		info.AddRange(bossScript.currentBossInfo.GetDict());
		// Set after AddRange so the sent BossID is always Custom, whatever the boss dictionary
		// held.
		info["BossID"] = BossID.Custom;
		// social info
		info.Add("facebook_id", AccountModel.instance.facebookID);
		info.Add("facebook_name", FacebookController.instance.name);
		info.Add("boss_trophies", PlayerModel.instance.bossTrophies);
		// send to target
		initMessage.Data = Json.Serialize(info);
		if(target == null) initMessage.To = currentRoomId;
		else  initMessage.To = target;
		BackgroundMessageController.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, initMessage);
	}

	[AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("init_player")]
	void OnInitPlayer(BackgroundMessageInTypes type, Message message)
	{
		// The sender is added as a player before its data is checked, so even an init that cannot
		// be parsed still registers it.
		if(IsMessageFromSelf(message) == true || message.Data == null) return;
		var isNewNetworkPlayer = !NetworkPlayerExist(message.From);
		// True when the message was sent to the whole room, false when it was sent to this client
		// alone in answer to its own join.
		var isUnicast = message.To == message.Room;
		// create a new network player if that doesn't exist
		if(isNewNetworkPlayer == true)
		{
            NotificationModel.instance.CreateNotification(message.From + " has joined the room.");
			GetNetworkPlayer(message.From);
		}
		// parse init info
		var info = Json.Deserialize(message.Data.ToString());
		var data = info as Dictionary<string, object>;
		if(data != null)
		{
			FriendsController.instance.AddFriendToParty(message.From, data);
			// get hero info
			int value;
			WeaponID weaponID = (WeaponID)(TryGetInt(data, "WeaponID", out value) ? value : 0);
			WeaponLevel lvl = (WeaponLevel)(TryGetInt(data, "WeaponLV", out value) ? value : 0);
			WeaponCustomizationID custID = (WeaponCustomizationID)(TryGetInt(data, "WeaponCustID", out value) ? value : 0);
			GetNetworkPlayer(message.From).WeaponController.SelectWeapon(weaponID, lvl);
			GetNetworkPlayer(message.From).WeaponController.SetCustomization(weaponID, custID);
			// load boss customization
			var bossInfo = new BossInfo(data);
			var bossScript = BossController.instance.GetBoss(message.From);
			// spawn / customize boss
			if(bossScript != null)
			{
				bossScript.LoadBossCustomization(bossInfo);
			}
			else bossScript = BossController.instance.SpawnBoss(bossInfo, message.From, Vector3.forward * 0.1f * networkPlayers.Count, 200f, 0f);
			// load boss stats for a new network player
			if(isNewNetworkPlayer == true || isUnicast == false)
			{
				// get boss hp
				float hp;
				if(TryGetFloat(data, "hp", out hp))
				{
					bossScript.SetHP(hp);
				}
				// get boss revive time (boss previously getting killed)
				float reviveTime;
				if(TryGetFloat(data, "reviveTime", out reviveTime))
				{
					// Works back from the seconds-left value to a kill time on this client's
					// clock. Example: Time.time 100, reviveTime 18, wake-up time 30, gives 88, so
					// the boss wakes at 118.
					var estimatedKillTime = Time.time + reviveTime - bossScript.GetCurrentWakeUpTime();
					bossScript.SetLastKillTime(estimatedKillTime);
					// The boss is put into its dead state on this client only;
					// KillBossNoReward(false) is used for it here.
					bossScript.KillBossNoReward(false);
				}
			}
		}
	}

	#endregion

	#region lead player weapons

	/// <summary>
    /// Send the weapon select info to the room.
    /// </summary>
    /// <param name="weaponID">Weapon ID.</param>
    public void SelectWeapon(WeaponID weaponID)
	{
		if(isInRoom == false) return;
		var weaponMessage = new Message();
		weaponMessage.From = AccountModel.instance.loginName;
		weaponMessage.To = currentRoomId;
		weaponMessage.Room = currentRoomId;
		weaponMessage.Type = "equip_weapon";
		// weapon info
		Dictionary<string, object> weaponInfo = new Dictionary<string, object>();
		weaponInfo.Add("WeaponID", (int)weaponID);
		weaponInfo.Add("WeaponLV", (int)WeaponModel.instance.GetWeaponLevel(weaponID));
		weaponMessage.Data = weaponInfo;
		BackgroundMessageController.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, weaponMessage);
	}
	
	/// <summary>
    /// Process server message response from the room that the networked user just changed weapon.
    /// </summary>
    /// <param name="type">Weapon type in server message.</param>
    /// <param name="message">Message of type <c>Message</c>.</param>
    [AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("equip_weapon")]
	void OnWeaponSelect(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true || !NetworkPlayerExist(message.From)) return;
		var data = message.GetData<Dictionary<string, object>>();
		if(data == null) return;
		// If no level is sent, the weapon defaults to Unlocked.
		var weaponLevel = WeaponLevel.Unlocked;
		int value;
		if (TryGetInt(data, "WeaponLV", out value)) weaponLevel = (WeaponLevel)value;
		if(TryGetInt(data, "WeaponID", out value)) 
		{
			var weaponID = (WeaponID)value;
			networkPlayers[message.From].WeaponController.SelectWeapon(weaponID, weaponLevel);
		}
	}

	#endregion

	#region weapon upgrade

	private void WeaponLevelChangedHandler(WeaponID weaponID, WeaponLevel weaponLevel)
	{
		// Only upgrades are sent; any other level change stays local.
		if(isInRoom == false || weaponLevel != WeaponLevel.Upgraded) return;
		var upgradeMessage = new Message();
		upgradeMessage.From = AccountModel.instance.loginName;
		upgradeMessage.To = currentRoomId;
		upgradeMessage.Room = currentRoomId;
		upgradeMessage.Type = "upgrade_weapon";
		// info contains just the weapon ID
		// since the received client would check its own weapons inventory to determine the correct upgrade level
		var data = new Dictionary<string, object>();
		data.Add("WeaponID", (int)weaponID);
		upgradeMessage.Data = data;
		BackgroundMessageController.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, upgradeMessage);
	}

	[AcceptType("upgrade_weapon")]
	[AcceptMessage(BackgroundMessageInTypes.message)]
	void OnWeaponUpgrade(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true || !NetworkPlayerExist(message.From)) return;
		var data = message.GetData<Dictionary<string, object>>();
		int value;
		if(data != null && TryGetInt(data, "WeaponID", out value))
		{
			var weaponID = (WeaponID)value;
			networkPlayers[message.From].WeaponController.UpgradeWeapon(weaponID);
		}
	}

	#endregion

	#region weapon customization

	void WeaponCustomizationChangedHandler(WeaponID weaponID, WeaponCustomizationID customizationID)
	{
		if(isInRoom == false) return;
		var customizationMessage = new Message();
		customizationMessage.From = AccountModel.instance.loginName;
		customizationMessage.To = currentRoomId;
		customizationMessage.Room = currentRoomId;
		customizationMessage.Type = "cust_weapon";
		// weapon info
		Dictionary<string, object> custInfo = new Dictionary<string, object>();
		custInfo.Add("WeaponID", (int)weaponID);
		custInfo.Add("CustID", (int)customizationID);
		customizationMessage.Data = custInfo;
		BackgroundMessageController.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, customizationMessage);
	}

	[AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("cust_weapon")]
	void OnWeaponCustomizationChanged(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true || !NetworkPlayerExist(message.From)) return;
		var custInfo = message.GetData<Dictionary<string, object>>();
		if(custInfo == null) return;
		int value;
		var weaponID = (WeaponID)(TryGetInt(custInfo, "WeaponID", out value) ? value : 0);
		var customID = (WeaponCustomizationID)(TryGetInt(custInfo, "CustID", out value) ? value : 0);
		networkPlayers[message.From].WeaponController.SetCustomization(weaponID, customID);
	}

	#endregion

	#region touch handler

	public void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		if(isInRoom == false) return;
		// skip big traffic by only allowing enough time passed between sending
		if(touchType == TouchType.Moved && lastSendTime.ContainsKey(touchIndex) && lastSendTime[touchIndex] + sendInterval > Time.time) return;
		lastSendTime[touchIndex] = Time.time;
		// check normal condition
		string message;
		if(touchType == TouchType.Began) message = "touch_began";
		else if(touchType == TouchType.Moved) message = "touch_moved";
		else if(touchType == TouchType.Ended) message = "touch_ended";
		else return;
		// A touch gets its ID when it begins, from the current time. Moved or Ended events for a
		// touch that never had a Began are dropped.
		if(touchType == TouchType.Began) allTouchIDs[touchIndex] = Time.time.ToString();
		else if(allTouchIDs.ContainsKey(touchIndex) == false) return;
		// check abnormal condition
		string objName = null;
		if(touchType == TouchType.Began && touchedObject != null)
		{
			// if it's a body part, send body part's attributes
			if(touchedObject.tag == GHConst.TAG_BODY_PART)
			{
				var bodyPart = touchedObject.GetComponent<BodyPart>();
				if(bodyPart != null) 
				{
					// A body part is named by its boss owner so the receiver can find the same
					// part on the right player's boss.
					objName = "boss/" + bodyPart.bossScript.ownerPlayerID + "/" + bodyPart.gameObject.name;
				}
			}
			// other objects
			else
			{
				objName = touchedObject.gameObject.name;
			}
		}
		var touchMessage = new TouchMessage(currentRoomId, AccountModel.instance.loginName, position, allTouchIDs[touchIndex], touchIndex, message, objName);
		touchMessage.Send();
	}

	[AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("touch_began", "touch_moved", "touch_ended")]
	private void TouchCallback(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true || !NetworkPlayerExist(message.From)) return;
		TouchMessage touchMessage = TouchMessage.Parse(message);		
		networkPlayers[message.From].Process(touchMessage);
	}

	#endregion

	#region boss life control and information

	private void BossDeathHandler(string ownerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		// avoid sending 2 times
		if(allDeadBosses.Contains(ownerID)) return;
		allDeadBosses.Add(ownerID);
		// check for online condition
		if(isInRoom == false) return;
		var message = new Message();
		message.From = AccountModel.instance.loginName;
		message.To = currentRoomId;
		message.Room = currentRoomId;
		message.Type = "boss_death";
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("owner", ownerID);
		message.Data = data;
		BackgroundMessageController.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, message);
	}

	private void BossAwakeHandler(string ownerID, bool isRevived)
	{
		// Waking removes the owner from the set, so its next death is sent again.
		if(allDeadBosses.Contains(ownerID)) allDeadBosses.Remove(ownerID);
	}

	[AcceptMessage(BackgroundMessageInTypes.message)]
	[AcceptType("boss_death")]
	void OnBossDeath(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true) return;
		var data = message.GetData<Dictionary<string, object>>();
		if(data != null && data.ContainsKey("owner") && data["owner"] != null)
		{
			var ownerID = data["owner"].ToString();
			// Marked before KillBoss, so the local death handler this may start does not send the
			// death back to the room.
			if(allDeadBosses.Contains(ownerID) == false)
			{
				allDeadBosses.Add(ownerID);
				BossController.instance.KillBoss(ownerID);
			}
		}
	}
	
	public void ReviveAllBosses()
	{
		if(isInRoom == false) return;
		var message = new Message();
		message.From = AccountModel.instance.loginName;
		message.To = currentRoomId;
		message.Room = currentRoomId;
		message.Type = "boss_revive";
		BackgroundMessageController.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, message);
	}

	[AcceptType("boss_revive")]
	[AcceptMessage(BackgroundMessageInTypes.message)]
	void OnBossRespawn(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true) return;
		BossController.instance.ReviveAllBosses();
	}

	#endregion

	#region boss customization

	private void ChangeCustomizationHandler(BossInfo bossInfo)
	{
		// send boss info to room
		if(isInRoom == false) return;
		var message = new Message();
		message.From = AccountModel.instance.loginName;
		message.To = currentRoomId;
		message.Room = currentRoomId;
		message.Type = "cust_boss";
		// catch boss info
		Dictionary<string, object> info = new Dictionary<string, object>();
		info.AddRange(bossInfo.GetDict());
		message.Data = Json.Serialize(info);
		BackgroundMessageController.instance.EmitMessage(BackgroundMessageOutTypes.sendRoomMessage, message);
	}

	[AcceptType("cust_boss")]
	[AcceptMessage(BackgroundMessageInTypes.message)]
	void OnBossCustomizationChanged(BackgroundMessageInTypes type, Message message)
	{
		if(IsMessageFromSelf(message) == true || message.Data == null) return;
		var data = Json.Deserialize(message.Data.ToString());
		var dict = data as Dictionary<string, object>;
		if(dict != null)
		{
			var bossInfo = new BossInfo(dict);
			var bossScript = BossController.instance.GetBoss(message.From);
			if(bossScript != null) bossScript.LoadBossCustomization(bossInfo);
		}
	}
	
	#endregion

	#region network method

	public bool NetworkPlayerExist(string loginName)
	{
		// A null login is checked first because Dictionary.ContainsKey throws on a null key.
		return loginName != null && networkPlayers.ContainsKey(loginName);
	}

	private static bool TryGetInt(Dictionary<string, object> data, string key, out int value)
	{
		value = 0;
		object raw;
		// Values are read back through their text form, so numbers that come as long or double
		// after JSON parsing, or as strings, still parse; missing, null or non-numeric values
		// return false with value 0.
		return data.TryGetValue(key, out raw) && raw != null && int.TryParse(raw.ToString(), out value);
	}

	private static bool TryGetFloat(Dictionary<string, object> data, string key, out float value)
	{
		value = 0f;
		object raw;
		return data.TryGetValue(key, out raw) && raw != null && float.TryParse(raw.ToString(), out value)
			&& !float.IsNaN(value) && !float.IsInfinity(value);
	}
	
	public NetworkPlayer GetNetworkPlayer(string loginName)
	{
		if(!networkPlayers.ContainsKey(loginName)) networkPlayers[loginName] = new NetworkPlayer(loginName);
		return networkPlayers[loginName];
	}

	public void RemoveNetworkPlayer(string loginName)
	{
		// The boss is removed even if no player entry exists, so a boss left without a player is
		// also cleaned up.
		BossController.instance.RemoveBoss(loginName);
		if(networkPlayers.ContainsKey(loginName))
		{
			networkPlayers[loginName].Destroy();
			networkPlayers.Remove(loginName);
			FriendsController.instance.RemoveFriendFromParty(loginName);
		}
	}

	public float GetMultiplayerNerfAmount()
	{
		// Damage multiplier by player count: 1 player 1.0, 2 players 0.65, 3 players 0.5. The case
		// for 4 or more cannot be reached while MAX_PLAYERS is 3 and the room limit holds.
		var mult = 1.0f;
		if(playerCount == 2)
		{
			mult = 0.65f;
		}
		else if(playerCount == 3)
		{
			mult = 0.5f;
		}
		else if(playerCount >= 4)
		{
			mult = 0.35f;
		}
		return mult;
	}

	#endregion
}
