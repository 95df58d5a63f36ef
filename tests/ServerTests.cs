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
		const string sheet = "[{\"Key\": \"OPTIONS\", \"English\": \"Settings\"}]";
		var versions = new Dictionary<string, object>();
		foreach (string name in GHConst.SERVER_INFO_FILES)
			versions[name] = new Dictionary<string, object> {
				{ "hash", name == "Localization" ? "new" : GHEncryption.Md5Sum(InfoDocs.LoadAsText(name)) },
				{ "url", server.url + "sheets/" + name } };
		server.answers["/infofiles/version"] = MiniJSON.Json.Serialize(versions);
		server.answers["/sheets/Localization"] = sheet;
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url);
		Restart();
		// Only the texts' hash differs from the sheet the game reads, so only they are downloaded, and
		// LocalizationModel, which listens for changed sheets, takes them at once.
		Assert.True(RunUntil(() => LocalizationModel.instance.GetLocalizedString("OPTIONS") == "Settings"));
		lock (server.answers) Assert.Single(server.asked, path => path.StartsWith("/sheets/"));
		// The stored copy is what the game reads from now on: it decrypts back to the sheet.
		string stored = File.ReadAllText(SaveModel.GetDocumentPath() + "gamedata/" + GHEncryption.Md5Sum("Localization") + ".fadat");
		Assert.NotEqual(sheet, stored);
		Assert.Equal(sheet, InfoDocs.LoadAsText("Localization"));
	}

	[Fact]
	public void FreeTicketWaitsForTheServersClock()
	{
		PlayerModel player = PlayerModel.instance;
		int tickets = player.gameTicket;
		Assert.False(SecurityModel.instance.IsSyncedToServer());
		// Unsynced, the player is told and gets nothing.
		Prefabs.AlertPanel("AlertPanelNormal");
		player.ClaimFreeTicket();
		Assert.Equal(tickets, (int)player.gameTicket);
		Assert.Equal("Please connect to internet to claim free ticket.", UnityEngine.GameObject.Find("AlertPanelNormal(Clone)").GetComponent<AlertPanelScript>().description.text);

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
