/// <summary>
/// Only Map and InGame are ever set; Game, PlayingGame, Menu and mainMenu name the same in-game state
/// (the HUD keeps an open menu as its own flag).
/// </summary>
public enum GameState
{
	InGame = 0,
	Game = InGame,
	PlayingGame = InGame,
	Menu = InGame,
	mainMenu = InGame,
	Map = 1
}
