using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class ServerTests : GameScene, IDisposable
{
	readonly TestServer server = new TestServer();

	public void Dispose() { server.Dispose(); }

	[Fact]
	public void TheStartFetchesChangedSheetsFromTheServerAndStoresThemEncrypted()
	{
		var versions = new Dictionary<string, object>();
		foreach (string sheet in GHConst.SERVER_INFO_FILES)
			versions[sheet] = new Dictionary<string, object> {
				{ "hash", sheet == "LevelInfo" ? "new" : GHEncryption.Md5Sum(InfoDocs.LoadAsText(sheet)) },
				{ "url", server.url + "sheets/" + sheet } };
		server.answers["/infofiles/version"] = MiniJSON.Json.Serialize(versions);
		server.answers["/sheets/LevelInfo"] = "[]";
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url);
		Restart();
		var heard = new List<string>();
		GameController.instance.InfoDocUpdatedDelegate += heard.Add;
		// Only LevelInfo's hash differs from the sheet the game reads, so only it is downloaded.
		Assert.True(RunUntil(() => heard.Count > 0));
		Assert.Equal(new[] { "LevelInfo" }, heard);
		lock (server.answers) Assert.Single(server.asked, path => path.StartsWith("/sheets/"));
		// The stored copy is what the game reads from now on: it decrypts back to the sheet.
		string stored = File.ReadAllText(SaveModel.GetDocumentPath() + "gamedata/" + GHEncryption.Md5Sum("LevelInfo") + ".fadat");
		Assert.NotEqual("[]", stored);
		Assert.Equal("[]", InfoDocs.LoadAsText("LevelInfo"));
	}

	[Fact]
	public void FreeTicketWaitsForTheServersClock()
	{
		PlayerModel player = PlayerModel.instance;
		int tickets = player.gameTicket;
		Assert.False(SecurityModel.instance.IsSyncedToServer());
		// Unsynced, the player is told (an alert panel, which is scene data here) and gets nothing.
		Assert.Throws<ArgumentException>(() => player.ClaimFreeTicket());
		Assert.Equal(tickets, (int)player.gameTicket);

		server.answers["/time"] = "{\"time\": \"2026-12-13T10:00:00Z\"}";
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url);
		Restart();
		Assert.True(RunUntil(() => SecurityModel.instance.IsSyncedToServer()));
		var serverTime = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc);
		Assert.InRange(SecurityModel.instance.GetCurrentTimeUTC(), serverTime, serverTime.AddMinutes(1));
		Assert.True(FairyController.instance.canShowVideos);

		player = PlayerModel.instance;
		player.ClaimFreeTicket();
		player.ClaimFreeTicket();
		Assert.Equal(tickets + 1, (int)player.gameTicket);
	}
}
