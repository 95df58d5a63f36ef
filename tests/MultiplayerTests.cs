using System;
using System.Collections.Generic;
using System.Linq;
using Messaging;
using MiniJSON;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameScene, IDisposable
{
	// A second player, on the same messaging server.
	readonly MessagingConnection friend = MessagingServer.Connect("friend");

	public void Dispose()
	{
		friend.Close();
		FB.TestUserId = null;
		FB.LogOut();
	}

	static MultiplayerController Multiplayer { get { return MultiplayerController.instance; } }

	// With random matching on, the player enters stage 1 as the map loads it.
	static void EnterStage()
	{
		AccountModel.instance.loginName = "player";
		Multiplayer.SetRandomMatching(true);
		Prefabs.Scene();
		Prefabs.LoadStage(StageID.Stage1);
		Assert.True(RunUntil(() => Multiplayer.roomState == RoomState.InRandom));
	}

	void Send(string type, object data)
	{
		string room = Multiplayer.GetCurrentRoomId();
		friend.Send(Json.Serialize(new Dictionary<string, object> {
			{ "from", "friend" }, { "to", room }, { "room", room }, { "type", type }, { "data", data } }), true);
	}

	[Fact]
	public void RandomMatchingJoinsARoomOfTheStage()
	{
		EnterStage();
		Assert.True(Multiplayer.isInRoom);
		// Players of stages 1 and 31 meet in rooms of type "1".
		Assert.Equal("1", BackgroundMessageController.instance.GetRoomOptions(Multiplayer.GetCurrentRoomId()).Type);
	}

	[Fact]
	public void ASecondPlayerJoinsPlaysAndLeaves()
	{
		EnterStage();
		// What the scene's prefabs and HUD fields would give.
		HUD hud = Singleton<HUD>.instance;
		GameObject notification = Prefabs.Make("CenterNotification");
		var container = notification.AddComponent<CenterNotificationContainer>();
		container.containerText = notification.AddComponent<tk2dTextMesh>();
		container.bgSprite = notification.AddComponent<tk2dSlicedSprite>();
		NotificationModel.instance.centerNotificationPrefab = notification;
		GameObject simulator = Prefabs.Make("TouchSimulator");
		simulator.AddComponent<TouchSimulator>();
		Resources.Ship("TouchSimulator", simulator);
		GameObject panel = Prefabs.Make("FriendsPanel");
		Prefabs.Filled<FriendsPanel>(panel).partyNameTexts = new[] { Prefabs.Child(panel, "name").AddComponent<tk2dTextMesh>() };
		panel.GetComponent<FriendsPanel>().partyTrophyTexts = new tk2dTextMesh[0];
		Resources.Ship("Prefabs/HUD/FriendsPanel", panel);
		FB.TestUserId = "9876";
		FacebookController.instance.Login();
		BossController.instance.SpawnLastBoss();

		friend.JoinRandomRoom(new RoomSettings { MaxUsers = MultiplayerController.MAX_PLAYERS, TrackUsers = true, Type = "1" });
		// The game sends its player's data as JSON text.
		Send("init_player", Json.Serialize(new Dictionary<string, object> { { "facebook_name", "Friend" } }));
		Assert.True(RunUntil(() => Multiplayer.NetworkPlayerExist("friend")));
		Assert.Equal(2, Multiplayer.playerCount);
		// The party shows the login name that keys it.
		FriendsController.instance.ShowFriendsPanel();
		Assert.Equal("friend", FriendsController.instance.friendsPanel.partyNameTexts[0].text);
		Assert.Equal("1", hud.multiplayerCounterText.text);

		// Its touches are played on this device, and this player's weapon reaches it.
		Send("touch_began", new Dictionary<string, object> { { "x", 1.5 }, { "y", -2 }, { "ID", 3 }, { "index", 0 } });
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<TouchSimulator>().Any(s => s.transform.position == new Vector3(1.5f, -2f, -10f))));
		Multiplayer.SelectWeapon(WeaponID.Pencil);
		var frames = Received();
		var init = Json.Deserialize((string)frames.First(m => (string)m["type"] == "init_player")["data"]) as Dictionary<string, object>;
		Assert.Equal("9876", init["facebook_id"]);
		var weapon = frames.Single(m => (string)m["type"] == "equip_weapon");
		Assert.Equal((long)WeaponID.Pencil, ((Dictionary<string, object>)weapon["data"])["WeaponID"]);

		// A boss that comes while the friend is here has no speech bubble, yet a finisher still
		// heals it into place.
		BossScript boss = BossController.instance.SpawnLastBoss();
		boss.PerformBossFinisherHeal(new Vector3(1f, 2f, 0f), 1f);
		Engine.Run(1.1f);
		Assert.Equal(new Vector2(1f, 2f), (Vector2)boss.head.transform.localPosition);

		friend.LeaveRoom(Multiplayer.GetCurrentRoomId());
		Assert.True(RunUntil(() => !Multiplayer.NetworkPlayerExist("friend")));
		Assert.Empty(FriendsController.instance.GetPartyMembers());
		Assert.False(hud.multiplayerCounter.activeSelf);
	}

	[Fact]
	public void AFriendsRoomIsJoinedByItsIdOnceTheRandomOneIsLeft()
	{
		EnterStage();
		friend.CreateRoom(new RoomSettings { MaxUsers = MultiplayerController.MAX_PLAYERS, TrackUsers = true });
		string room = (string)friend.Receive().Read()["room"];
		var results = new List<bool>();
		// Each join waits for the server to confirm the leave of the room before.
		Multiplayer.JoinFriendlyRoom(room, results.Add);
		Assert.True(RunUntil(() => results.Count == 1));
		Assert.True(results[0]);
		Assert.Equal(RoomState.InFriendly, Multiplayer.roomState);
		Assert.Equal(room, Multiplayer.GetCurrentRoomId());

		Multiplayer.JoinFriendlyRoom("no such room", results.Add);
		Assert.True(RunUntil(() => results.Count == 2));
		Assert.False(results[1]);
		Assert.Equal(RoomState.SinglePlayer, Multiplayer.roomState);
		Assert.False(Multiplayer.isInRoom);
	}

	List<Dictionary<string, object>> Received()
	{
		var frames = new List<Dictionary<string, object>>();
		for (ServerEvent e = friend.Receive(); e != null; e = friend.Receive())
			if (e.Event == ServerEvent.Message) frames.Add(e.Read());
		return frames;
	}
}
