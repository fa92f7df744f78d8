/*
 * Switches the in-game menus. ChangeMenu parses a menu name, shows only the matching page and, for
 * MainMenu or Restart, loads a scene. Awake registers the instance as Virtual.GameControl.
 */
using UnityEngine;
using System;

public class GameController : MonoBehaviour
{
	public GameMenu curMenu;
	// One per GameMenu, in its order; the one for curMenu is shown.
	public GameObject[] Menus;

	void Awake ()
	{
		Virtual.GameControl = this;
	}

	public void ChangeMenu(string NewMenu)
	{
		// Enum.Parse throws ArgumentException for a name that is not a GameMenu member.
		curMenu = (GameMenu)Enum.Parse(typeof(GameMenu), NewMenu);
		for (int i = 0; i < Menus.Length; i++)
		{
			// Empty entries are skipped. Control leaves index 0 (Game) empty, so Game hides every
			// page.
			if (Menus[i])
			{
				Menus[i].SetActive(i == (int)curMenu);
			}
		}
		switch (curMenu)
		{
			case GameMenu.MainMenu:
				// The room is left before the menu scene loads.
				if (PhotonNetwork.inRoom)
				{
					PhotonNetwork.LeaveRoom();
				}
				Application.LoadLevel("Menu");
				break;
			case GameMenu.Restart:
				Application.LoadLevel(Application.loadedLevelName);
				break;
		}
	}
}
