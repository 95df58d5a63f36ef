/*
 * An alert panel that asks the local notification controller to register local notifications just
 * before the panel hides and destroys itself.
 */
using UnityEngine;

public class NewWeaponsNotificationPanelScript : AlertPanelScript {
	protected override void Start ()
	{
		base.Start();	
	}
	
	protected override void HideAndDestroyPanel (){
		AskForNotificationPermissions();

		base.HideAndDestroyPanel();
	}
	
	private void AskForNotificationPermissions(){
		Singleton<LocalNotificationController>.instance.RegisterLocalNotifications();
	}
}
