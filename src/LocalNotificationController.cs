using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Device notifications of a weapon's assembly finishing and of the crown boss, scheduled when the app
/// goes to the background and cancelled when it comes back.
/// </summary>
public class LocalNotificationController : Singleton<LocalNotificationController>
{
	private const string REGISTERED_PREF_KEY = "LocalNotificationsRegistered";

	private class ScheduledNotification
	{
		public DateTime fireDate;
		public string message;

		public ScheduledNotification(DateTime fireDate, string message)
		{
			this.fireDate = fireDate;
			this.message = message;
		}
	}

	private List<ScheduledNotification> scheduledNotifications = new List<ScheduledNotification>();

	public void RegisterLocalNotifications()
	{
		PlayerPrefs.SetInt(REGISTERED_PREF_KEY, 1);
		ScheduleNotifications();
	}

	void OnApplicationPause(bool iPause)
	{
		if (iPause)
		{
			ScheduleNotifications();
		}
		else
		{
			CancelNotifications();
		}
	}

	/// <summary>
	/// Nothing is scheduled on iOS before permission was asked, or when the player turned push
	/// notifications off in the options.
	/// </summary>
	private void ScheduleNotifications()
	{
		CancelNotifications();

		if (GameModel.deviceType == DeviceType.iOS && PlayerPrefs.GetInt(REGISTERED_PREF_KEY, 0) == 0 || !Singleton<PlayerModel>.instance.optionPushNotifications)
		{
			return;
		}

		LocalizationModel localization = Singleton<LocalizationModel>.instance;
		DateTime now = DateTime.Now;

		foreach (KeyValuePair<WeaponID, DateTime> timer in Singleton<WeaponModel>.instance.GetWeaponAssemblyTimers())
		{
			// Assembly timers are in UTC.
			DateTime fireDate = timer.Value.ToLocalTime();
			if (fireDate > now)
			{
				string weaponName = localization.GetLocalizedString(timer.Key + "_WEAPON");
				Schedule(fireDate, localization.GetLocalizedString("NOTIFICATION_WEAPON_ASSEMBLED").Replace("[WEAPON]", weaponName));
			}
		}

		CrownBossModel crownBossModel = Singleton<CrownBossModel>.instance;
		if (crownBossModel.crownBossNotificationsEnabled)
		{
			// The crown boss dates are in local time.
			if (crownBossModel.currentCrownBossDate > now)
			{
				Schedule(crownBossModel.currentCrownBossDate, localization.GetLocalizedString("NOTIFICATION_CROWN_BOSS"));
			}
			if (crownBossModel.nextCrownBossDate > now)
			{
				Schedule(crownBossModel.nextCrownBossDate, localization.GetLocalizedString("NOTIFICATION_CROWN_BOSS"));
			}
		}
	}

	private void Schedule(DateTime fireDate, string message)
	{
		scheduledNotifications.Add(new ScheduledNotification(fireDate, message));
		if (GameModel.isTestMode)
		{
			Debug.Log("Local notification at " + fireDate + ": " + message);
		}
	}

	private void CancelNotifications()
	{
		scheduledNotifications.Clear();
	}
}
