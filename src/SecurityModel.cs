using System;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// The clock that timed rewards trust (the server's time, moved on by a stopwatch), and the lock-out of
/// a player whose save was copied from another device.
/// </summary>
public class SecurityModel : Singleton<SecurityModel>
{
	private bool isSynced = false;
	private DateTime serverTimeAtSyncUTC;
	private Stopwatch timeSinceSync = new Stopwatch();
	private bool isSyncing = false;

	private bool isStarted = false;

	/// <summary>
	/// Set by LockPlayerOut; SaveModel writes nothing while it is set.
	/// </summary>
	public bool isPlayerLockedOut { get; private set; }

	/// <summary>
	/// Told after each attempt to sync with the server whether the clock is synced.
	/// </summary>
	public Action<bool> syncedServerTimeDelegate;

	void Start()
	{
		isStarted = true;
		SyncWithServer();

		// A lock-out found while the save was loading is shown once the scene runs.
		if (isPlayerLockedOut)
		{
			ShowLockOut();
		}
	}

	void OnApplicationPause(bool iPause)
	{
		// Back from the background the time is asked again; the old sync stays in use meanwhile.
		if (!iPause && isStarted)
		{
			SyncWithServer();
		}
	}

	public bool IsSyncedToServer()
	{
		return isSynced;
	}

	public DateTime GetCurrentTimeUTC()
	{
		if (isSynced)
		{
			return serverTimeAtSyncUTC + timeSinceSync.Elapsed;
		}
		return DateTime.UtcNow;
	}

	public DateTime GetCurrentTime()
	{
		return GetCurrentTimeUTC().ToLocalTime();
	}

	/// <summary>
	/// A panel says so and a screen blocker that is never removed takes every touch.
	/// </summary>
	public void LockPlayerOut()
	{
		if (isPlayerLockedOut)
		{
			return;
		}
		isPlayerLockedOut = true;
		Debug.LogWarning("Player locked out.");

		if (isStarted)
		{
			ShowLockOut();
		}
	}

	private void ShowLockOut()
	{
		Singleton<PanelModel>.instance.CreateAlertPanel("PLAYER_LOCKED_OUT", AlertPanelSize.Normal);
		Singleton<HUD>.instance.AddScreenBlocker();
	}

	/// <summary>
	/// The server answers with its UTC time in "time" (ISO 8601). A failed request leaves the
	/// clock as it was.
	/// </summary>
	private void SyncWithServer()
	{
		if (isSyncing)
		{
			return;
		}
		isSyncing = true;

		ServerAPI.ServerTime((ServerResponse response) =>
		{
			isSyncing = false;

			DateTime serverTime;
			if (response.IsSuccess && DateTime.TryParse(response.GetString("time"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out serverTime))
			{
				serverTimeAtSyncUTC = serverTime;
				timeSinceSync.Reset();
				timeSinceSync.Start();
				isSynced = true;
			}
			else if (GameModel.isTestMode)
			{
				Debug.Log("Server time not available, error " + response.ErrorCode);
			}
			if (syncedServerTimeDelegate != null)
			{
				syncedServerTimeDelegate(isSynced);
			}
		});
	}
}
