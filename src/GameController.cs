using UnityEngine;
using System;

/// <summary>
/// Owns the game state and the game-wide events that models, controllers and the HUD pass to one another.
/// </summary>
public class GameController : Singleton<GameController>
{
	public Camera hudCamera;
	public bool disableMaskBuffer = false;

	public GameState currentGameState = GameState.InGame;

	public Action<GameState> GameStateUpdatedDelegate;
	public Action<BossID> BossKilledDelegate;
	public Action<BossScript> BossSpawnedDelegate;
	public Action<BossScript> BossAttackedDelegate;
	public Action<BossInfo> ChangeCustomizationDelegate;
	public Action<int, int> BossTrophyUpdatedDelegate;
	public Action<int, int> GoldUpdatedDelegate;
	public Action<int, int> DiamondUpdatedDelegate;
	public Action<int, int> HeartUpdatedDelegate;
	public Action<int> GameTicketUpdatedDelegate;
	public Action<int, int, int, bool> XPUpdatedDelegate;
	public Action<WeaponID> WeaponChangedDelegate;
	public Action<WeaponID, WeaponLevel> WeaponLevelChangedDelegate;
	public Action<WeaponCustomizationCategory, WeaponCustomizationID> UnlockedWeaponCustomizationDelegate;
	public Action<bool> UpgradeButtonClickedDelegate;
	public Action<Language> LanguageChangedDelegate;
	public Action<RoomState> RoomStateUpdatedDelegate;
	public Action<string> InfoDocUpdatedDelegate;
	public Action StageResetDelegate;
	public Action BossFinisherStarted;
	public Action BossFinisherDone;
	public Action<int, int> BossFinisherActionCompleted;

	/// <summary>
	/// The start of the game: updates the data sheets, loads the last stage, then plays the intro
	/// tutorial the first time or brings back the last boss.
	/// </summary>
	void Start()
	{
		InfoDocsUpdater.Run();
		Singleton<StageController>.instance.LoadLastStage(LastStageLoaded);
	}

	private void LastStageLoaded(bool loaded)
	{
		if (!loaded)
		{
			return;
		}
		if (!Singleton<NarratorModel>.instance.isIntroSequenceCompleted())
		{
			Singleton<HUD>.instance.narrator.StartIntroTutorial();
		}
		else
		{
			Singleton<BossController>.instance.SpawnLastBoss();
		}
	}

	public void ChangeGameState(GameState state)
	{
		currentGameState = state;
		if (GameStateUpdatedDelegate != null)
		{
			GameStateUpdatedDelegate(state);
		}
	}

	public DateTime GetCurrentTimeUTC()
	{
		return DateTime.UtcNow;
	}
}
