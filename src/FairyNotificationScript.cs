/*
 * Shows a bonus's text and icon on the HUD, stacked with the other fairy notifications. After four
 * seconds it fades out over two seconds, then asks NotificationModel to destroy it.
 * InitializeNotification must be called after creation to set the text, icon and position and to
 * start the fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FairyNotificationScript : MonoBehaviour
{
	public tk2dTextMesh fairyText;
	public tk2dSprite fairyIcon;
	public GameObject fairyNotificationBG;
	public GameObject fairyNotificationGlow;
	
	/// <summary>
	/// Only the z component is used, as the notification's depth.
	/// </summary>
	Vector3 notificationPosition = new Vector3(0, 96, -1);
	
	private string fairyBonus;
	private FairyBonusInfo fairyInfo;
	/// <summary>
	/// Vertical spacing between stacked notifications.
	/// </summary>
	private float yDistance = 2.0f;
	
	public void InitializeNotification(FairyBonusInfo fairyInfo)
	{
		if (fairyInfo == null)
		{
			// Without bonus info there is nothing to show, so the object removes itself.
			Destroy(gameObject);
			return;
		}

		this.fairyInfo = fairyInfo;
		
		FairyBonusID fairyBonusID = fairyInfo.fairyBonusID;
		LocalizationModel localModel = Singleton<LocalizationModel>.instance;
		
		fairyBonus = Singleton<FairyController>.instance.GetFairyBonusString(this.fairyInfo);
		
		localModel.SetFont(fairyText, false);
		fairyText.text = fairyBonus;
		StartCoroutine(FadeSoon());
		
		// DiamondsPlus reuses the plain diamond icon; other IDs map to sprites named "fairyIcon"
		// plus the ID name.
		if (fairyBonusID == FairyBonusID.DiamondsPlus)
		{
			fairyIcon.SetSprite("fairyIconDiamonds");
		}
		else
		{
			fairyIcon.SetSprite("fairyIcon" + fairyBonusID.ToString());
		}
		
		transform.parent = Singleton<HUD>.instance.transform;
		
		// Starts two units above the bottom edge of the HUD camera, e.g. -8 for orthographic size
		// 10.
		float yPosition = -Singleton<HUD>.instance.hudCamera.orthographicSize + 2;
		yPosition = GetYPosition(yPosition);
		transform.localPosition = new Vector3(0, yPosition, notificationPosition.z);
		
		// Starts squashed to half height and grows to full size over 0.3 seconds.
		transform.localScale = new Vector3(1.0f, 0.5f, 1.0f);
		GHTool.ScaleTo(gameObject, Vector3.one, 0.3f);
	}
	
	/// <summary>
	/// Resolves slots by exact y match. A timed bonus (duration above 0) takes the slot and pushes
	/// the occupant down by yDistance. An instant reward tries the slot one spacing lower,
	/// recursing until one is free. Example from -8 with spacing 2: if -8 and -10 are taken, an
	/// instant reward lands at -12. A notification still tweening between slots does not match, so
	/// it is not counted.
	/// </summary>
	float GetYPosition(float yPosition)
	{
		List<FairyNotificationScript> fairyScriptList = Singleton<NotificationModel>.instance.allFairyNotifications;
		
		if (fairyScriptList != null)
		{
			foreach(FairyNotificationScript fairyScript in fairyScriptList)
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
	
	/// <summary>
	/// Finds the occupant's new slot with the same search, so a chain of occupants can be pushed
	/// down one after another, then tweens it there over 0.2 seconds.
	/// </summary>
	void MoveNotification(GameObject otherNotification, float yPosition)
	{
		float newY = -1;
		newY = yPosition - yDistance;
		newY = GetYPosition(newY);
		Vector3 newPosition = new Vector3(otherNotification.transform.localPosition.x, newY, otherNotification.transform.localPosition.z);
		
		GHTool.MoveTo(otherNotification, newPosition, 0.2f);
	}
	
	IEnumerator UpdateTimer()
	{
		yield return new WaitForSeconds(0.5f);
		
		System.TimeSpan fairyPowerTimeLeft = Singleton<FairyController>.instance.GetActivePowerUpTime(fairyInfo.fairyBonusID);
		if (fairyPowerTimeLeft <= System.TimeSpan.Zero)
		{
			fairyText.text = fairyBonus + ": 00";
			StartCoroutine(FadeNow());
		}
		else
		{
			if (fairyPowerTimeLeft.TotalSeconds < 10)
			{
				fairyText.text = fairyBonus + ": 0" + ((int)fairyPowerTimeLeft.TotalSeconds).ToString();
			}
			else
			{
				fairyText.text = fairyBonus + ": " + ((int)fairyPowerTimeLeft.TotalSeconds).ToString();
			}
			StartCoroutine(UpdateTimer());
		}
	}
	
	/// <summary>
	/// Text, icon, background and glow fade together. The second wait matches the two-second fade,
	/// so destruction happens once the notification is invisible.
	/// </summary>
	IEnumerator FadeSoon()
	{
		yield return new WaitForSeconds(4.0f);
		
		GHTool.FadeTo(fairyText.gameObject, 0, 2);
		GHTool.FadeTo(fairyIcon.gameObject, 0, 2);
		GHTool.FadeTo(fairyNotificationBG, 0, 2);
		GHTool.FadeTo(fairyNotificationGlow, 0, 2);
		
		yield return new WaitForSeconds(2.0f);
		
		Singleton<NotificationModel>.instance.DestroyFairyNotification(this);
	}
	
	IEnumerator FadeNow()
	{
		GHTool.FadeTo(fairyIcon.gameObject, 0, 2);
		GHTool.FadeTo(fairyText.gameObject, 0, 2);
		
		yield return new WaitForSeconds(2.0f);
		
		Singleton<NotificationModel>.instance.DestroyFairyNotification(this);
	}
}
