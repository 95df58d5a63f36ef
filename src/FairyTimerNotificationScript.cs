/*
 * Shows the seconds left on an active timed bonus next to its icon on the HUD, refreshing every
 * half second from FairyController.GetActivePowerUpTime. It slides down from y = 8 into a stacked
 * slot. Once the time runs out it fades and asks NotificationModel to destroy it.
 * InitializeNotification starts the countdown.
 */
using UnityEngine;
using System.Collections;

public class FairyTimerNotificationScript : MonoBehaviour
{
	public tk2dTextMesh fairyText;
	public tk2dSprite fairyIcon;
	public GameObject fairyNotificationBG;
	
	Vector3 notificationPosition = new Vector3(0, 96, -1);
	
	private FairyBonusInfo fairyInfo;
	/// <summary>
	/// Slot spacing, half that of the reward notifications.
	/// </summary>
	private float yDistance = 1.0f;
	
	public void InitializeNotification(FairyBonusInfo fairyInfo)
	{
		if (fairyInfo == null)
		{
			Destroy(gameObject);
			return;
		}
		
		this.fairyInfo = fairyInfo;
		
		FairyBonusID fairyBonusID = fairyInfo.fairyBonusID;
		StartCoroutine(UpdateTimer());
		
		if (fairyBonusID == FairyBonusID.DiamondsPlus)
		{
			fairyIcon.SetSprite("fairyIconDiamonds");
		}
		else
		{
			fairyIcon.SetSprite("fairyIcon" + fairyBonusID.ToString());
		}
		
		transform.parent = Singleton<HUD>.instance.transform;
		
		// The slot search starts at y 4 and steps down by yDistance, using the same rules as the
		// reward notifications.
		float yPosition = 4f;
		yPosition = GetYPosition(yPosition);
		// Placed at y 8 first, then tweened to its slot over one second.
		transform.localPosition = new Vector3(0, 8, notificationPosition.z);
		GHTool.MoveTo(gameObject, new Vector3(0, yPosition, notificationPosition.z), 1.0f);
	}
	
	float GetYPosition(float yPosition)
	{
		var fairyScriptList = Singleton<NotificationModel>.instance.allFairyTimeNotifications;
		
		if (fairyScriptList != null)
		{
			foreach(var fairyScript in fairyScriptList)
			{
				if (fairyScript != null && fairyScript != this)
				{
					Vector3 otherPosition = fairyScript.transform.localPosition;
					if (otherPosition.y == yPosition)
					{
						if (fairyInfo.duration > 0)
						{
							MoveNotification(fairyScript.gameObject, yPosition);
							return yPosition;
						}
						else
						{
							return GetYPosition(yPosition-yDistance);
						}
					}
				}
			}
		}
		
		return yPosition;
	}
	
	void MoveNotification(GameObject otherNotification, float yPosition)
	{
		float newY = -1;
		newY = yPosition - yDistance;
		newY = GetYPosition(newY);
		Vector3 newPosition = new Vector3(otherNotification.transform.localPosition.x, newY, otherNotification.transform.localPosition.z);
		
		GHTool.MoveTo(otherNotification, newPosition, 0.2f);
	}
	
	/// <summary>
	/// Reschedules itself every 0.5 seconds until the bonus has no time left. Seconds are
	/// truncated, so 9.7 seconds shows "9 s".
	/// </summary>
	IEnumerator UpdateTimer()
	{
		yield return new WaitForSeconds(0.5f);
		
		System.TimeSpan fairyPowerTimeLeft = Singleton<FairyController>.instance.GetActivePowerUpTime(fairyInfo.fairyBonusID);
		// Zero also covers a bonus that has expired but not yet been swept by the controller, so
		// the display ends at the expiry time.
		if (fairyPowerTimeLeft <= System.TimeSpan.Zero)
		{
			fairyText.text = "00 s";
			StartCoroutine(FadeNow());
		}
		else
		{
			if (fairyPowerTimeLeft.TotalSeconds < 10)
			{
				fairyText.text = ((int)fairyPowerTimeLeft.TotalSeconds).ToString()+ " s";
			}
			else
			{
				fairyText.text = ((int)fairyPowerTimeLeft.TotalSeconds).ToString()+ " s";
			}
			StartCoroutine(UpdateTimer());
		}
	}
	
	/// <summary>
	/// Background, icon and text fade together, and destruction waits for the two-second fade to
	/// finish.
	/// </summary>
	IEnumerator FadeNow()
	{
		GHTool.FadeTo(fairyIcon.gameObject, 0, 2);
		GHTool.FadeTo(fairyText.gameObject, 0, 2);
		GHTool.FadeTo(fairyNotificationBG, 0, 2);
		
		yield return new WaitForSeconds(2.0f);
		
		Singleton<NotificationModel>.instance.DestroyFairyTimeNotification(this);
	}
}
