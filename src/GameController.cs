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
