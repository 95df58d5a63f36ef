/// <summary>
/// Only Map (MapController) and InGame (StageController) are ever set. Game, PlayingGame, Menu and
/// mainMenu name the same in-game state: the HUD answers InGame as Game, a boss battle runs on through
/// an open menu (HUD keeps the menu as its own flag, mainMenuOpen), and weapons are picked from that
/// menu while a stage is loaded.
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
