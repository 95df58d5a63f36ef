using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Short messages over the HUD: text notifications stacked from the top, each fading after a few
/// seconds, and the fairy's reward pop-ups.
/// </summary>
public class NotificationModel : Singleton<NotificationModel>
{
	public GameObject centerNotificationPrefab;
	public GameObject fairyNotificationPrefab;
	public GameObject fairyTimerNotificationPrefab;

	/// <summary>
	/// Where the newest text notification sits in the HUD; older ones move down below it.
	/// </summary>
	public Vector3 centerNotificationPosition = new Vector3(0f, 2.5f, -2f);
	public float centerNotificationSpacing = 0.1f;

	public List<FairyNotificationScript> allFairyNotifications = new List<FairyNotificationScript>();
	public List<FairyTimerNotificationScript> allFairyTimeNotifications = new List<FairyTimerNotificationScript>();

	private List<CenterNotificationContainer> allCenterNotifications = new List<CenterNotificationContainer>();

	void Update()
	{
		// A text notification flags itself done after its fade; it is removed here.
		bool removedAny = false;
		for (int i = allCenterNotifications.Count - 1; i >= 0; i--)
		{
			CenterNotificationContainer container = allCenterNotifications[i];
			if (container == null || container.doneShowing)
			{
				if (container != null)
				{
					Destroy(container.gameObject);
				}
				allCenterNotifications.RemoveAt(i);
				removedAny = true;
			}
		}

		if (removedAny)
		{
			ArrangeCenterNotifications();
		}
	}

	public void CreateNotification(string text)
	{
		GameObject notificationGO = Instantiate(centerNotificationPrefab) as GameObject;
		notificationGO.transform.parent = Singleton<HUD>.instance.transform;

		CenterNotificationContainer container = notificationGO.GetComponent<CenterNotificationContainer>();
		container.ShowText(text, NotificationType.Alert, true);

		allCenterNotifications.Insert(0, container);
		ArrangeCenterNotifications();
	}

	/// <summary>
	/// The reward pop-up; a bonus that lasts a while also gets a countdown badge.
	/// </summary>
	public void CreateFairyNotification(FairyBonusInfo info)
	{
		if (info == null)
		{
			return;
		}

		GameObject notificationGO = Instantiate(fairyNotificationPrefab) as GameObject;
		FairyNotificationScript notification = notificationGO.GetComponent<FairyNotificationScript>();
		notification.InitializeNotification(info);
		allFairyNotifications.Add(notification);

		if (info.duration > 0)
		{
			GameObject timerGO = Instantiate(fairyTimerNotificationPrefab) as GameObject;
			FairyTimerNotificationScript timer = timerGO.GetComponent<FairyTimerNotificationScript>();
			timer.InitializeNotification(info);
			allFairyTimeNotifications.Add(timer);
		}
	}

	public void DestroyFairyNotification(FairyNotificationScript notification)
	{
		allFairyNotifications.Remove(notification);
		if (notification != null)
		{
			Destroy(notification.gameObject);
		}
	}

	public void DestroyFairyTimeNotification(FairyTimerNotificationScript notification)
	{
		allFairyTimeNotifications.Remove(notification);
		if (notification != null)
		{
			Destroy(notification.gameObject);
		}
	}

	private void ArrangeCenterNotifications()
	{
		float y = centerNotificationPosition.y;
		foreach (CenterNotificationContainer container in allCenterNotifications)
		{
			container.transform.localPosition = new Vector3(centerNotificationPosition.x, y, centerNotificationPosition.z);
			y -= container.height + centerNotificationSpacing;
		}
	}
}
