using UnityEngine;

/// <summary>
/// Entry point for the weapons and stage props that count towards objectives. Nothing counts until
/// objectives are open to the player.
/// </summary>
public class ObjectiveController : Singleton<ObjectiveController>
{
	public void TryAndAddProgress(ObjectiveID id, int amount = 1)
	{
		if (!ObjectivesUnlocked())
		{
			return;
		}
		if (Singleton<ObjectiveModel>.instance.AddProgress(id, amount))
		{
			ObjectiveCompleted(id);
		}
	}

	public void TryAndSetProgress(ObjectiveID id, int amount)
	{
		if (!ObjectivesUnlocked())
		{
			return;
		}
		if (Singleton<ObjectiveModel>.instance.SetProgress(id, amount))
		{
			ObjectiveCompleted(id);
		}
	}

	private bool ObjectivesUnlocked()
	{
		return (int)Singleton<PlayerModel>.instance.level >= GHConst.LEVEL_UNLOCK_OBJECTIVES;
	}

	private void ObjectiveCompleted(ObjectiveID id)
	{
		Debug.Log("Objective completed: " + id);
		HUD hud = Singleton<HUD>.instance;
		if (hud != null)
		{
			hud.ObjectiveCompleteIcon(true);
		}
	}
}
