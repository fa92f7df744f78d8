/*
 * Enumerations for in-game menu states and for match game modes.
 */
using UnityEngine;

public enum GameMenu
{
	Game,
	Menu,
	Missions,
	MainMenu,
	Restart,
	PlayerLister,
	Loading,
	GameMode
}
public enum GameMode
{
	FFA,
	TD,
    CaptureTheFlag,
    Rush,
    Checkpoint
}
