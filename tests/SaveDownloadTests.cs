/*
 * Checks that a save uploaded to the server comes back through account recovery on an emptied
 * device, and that a failed recovery leaves the local save as it was. Each test gets its own
 * TestServer on a free local port, and the constructor points GAME_SERVER_URL at it before the
 * test body runs. Dispose stops that server. Recover calls PanelModel's private RecoverAccount and
 * waits for one of its two callbacks.
 */
using System;
using System.IO;
using System.Web;
using UnityEngine;
using Xunit;

public class SaveDownloadTests : GameScene, IDisposable
{
	readonly TestServer server = new TestServer();

	public SaveDownloadTests() { Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url); }

	public void Dispose() { server.Dispose(); }

	// The login panel (a prefab) in AccountRecovery mode hands the entered name to RecoverAccount.
	bool Recover(string loginName)
	{
		// Stays null until a callback fires, so RunUntil can tell "not answered yet" apart from a
		// failure.
		bool? succeeded = null;
		// The HUD's screen blocker is scene data.
		HUD.instance.screenBlocker = new GameObject("ScreenBlocker").AddComponent<ScreenBlocker>();
		Call(PanelModel.instance, "RecoverAccount", loginName, (Action)(() => succeeded = true), (Action)(() => succeeded = false));
		Assert.True(RunUntil(() => succeeded.HasValue));
		return succeeded.Value;
	}

	[Fact]
	public void AnUploadedSaveComesBackOnAFreshDevice()
	{
		AccountModel.instance.loginName = "joe_1";
		PlayerModel.instance.AddGold(1234);
		server.answers["/save"] = "{\"success\": true}";
		SaveModel.instance.Save(true);
		bool uploaded = false;
		ServerAPI.Save(SaveModel.instance.GetEncryptedStringFromSaveFile(), 0, response => uploaded = response.IsSuccess);
		Assert.True(RunUntil(() => uploaded));

		// A fresh device, without the account.
		Engine.Quit();
		// Deleting the data folder after Quit leaves nothing local, so the gold can only come back
		// from the server.
		Directory.Delete(dataPath, true);
		Start();
		Assert.Equal(0, (int)PlayerModel.instance.gold);
		// The HUD's gold counter.
		CurrentGold counter = SceneObject<CurrentGold>("CurrentGold", (c, go) => c.goldText = go.AddComponent<tk2dTextMesh>());
		// The /load answer replays the data query parameter of the earlier /save request. The
		// server's thread reads answers and writes requests under this same lock.
		lock (server.answers)
			server.answers["/load"] = "{\"data\": \"" + HttpUtility.ParseQueryString(server.requests.Find(u => u.AbsolutePath == "/save").Query)["data"] + "\"}";

		Assert.True(Recover("joe_1"));
		Assert.Equal(1234, (int)PlayerModel.instance.gold);
		Assert.Equal("1234", counter.goldText.text);
		Assert.Equal("joe_1", AccountModel.instance.loginName);
	}

	[Fact]
	public void AFailedDownloadKeepsTheLocalSave()
	{
		PlayerModel.instance.AddGold(1234);
		SaveModel.instance.Save(true);
		string path = Path.Combine(dataPath, "save.dat");
		byte[] save = File.ReadAllBytes(path);

		// No save under the name: the server answers 404.
		Assert.False(Recover("joe_1"));
		// Base64 of "not a save".
		server.answers["/load"] = "{\"data\": \"bm90IGEgc2F2ZQ==\"}";
		Assert.False(Recover("joe_1"));

		Assert.Equal(1234, (int)PlayerModel.instance.gold);
		// A failed recovery does not take on the name, so loginName is still empty.
		Assert.Equal(string.Empty, AccountModel.instance.loginName);
		Assert.Equal(save, File.ReadAllBytes(path));
	}
}
