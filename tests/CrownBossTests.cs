using System;
using Xunit;

public class CrownBossTests : GameScene, IDisposable
{
	readonly TestServer server = new TestServer();

	public void Dispose() { server.Dispose(); }

	[Fact]
	public void AfterTheEveningWindowTheCrownBossWaitsForTheNextMorning()
	{
		// The server's clock says 21:00 here, an hour after the evening window closed.
		DateTime night = new DateTime(2026, 12, 13, 21, 0, 0, DateTimeKind.Local);
		server.answers["/time"] = "{\"time\": \"" + night.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "\"}";
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url);
		Restart();
		Assert.True(RunUntil(() => SecurityModel.instance.IsSyncedToServer()));

		// The schedule is set as the save loads.
		CrownBossModel crownBoss = CrownBossModel.instance;
		crownBoss.LoadSaveDict(crownBoss.GetSaveDict());
		Assert.False(crownBoss.IsCrownBossAvailable());
		// The morning's window comes in twelve hours.
		Assert.InRange(crownBoss.GetCurrentTimeSpan(), TimeSpan.FromHours(11.9), TimeSpan.FromHours(12));
	}
}
