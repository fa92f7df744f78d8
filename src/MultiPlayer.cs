/*
 * Drives the multiplayer menu pages and room joining. GO parses a page name into the menu enum and
 * activates only the matching page. For a room without a password, joining retries JoinRoom every
 * 5 seconds while not in a network session, for up to 30 seconds, then returns to the server list.
 * A room with a password instead shows the password page and waits for PassConnect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MultiPlayer : MonoBehaviour 
{
	public MPMenu Menu;
	public MPPage[] Pages;
	public Text TryConnect;
	public Translator TTryConnect;
	RoomInfo pendingRoom;
	public GameObject wrongPassword;
	string Password;
	public Toggle UsePassword;
	public GameObject PasswordField;
	ServerInfo Server;

	void Start () 
	{
		GO(MPMenu.ServerList.ToString());
	}

	void Update ()
	{
		PasswordField.SetActive(UsePassword.isOn);
	}

	public void Connect(RoomInfo data)
	{
		GO(MPMenu.TryConnect.ToString());
		// Started by name so that BreakConnect can stop it by the same name.
		StartCoroutine("connect", data);
	}

	IEnumerator connect(RoomInfo data)
	{
		Server = new ServerInfo(data.name);
		if (!Server.password)
		{
			float tryTime = Time.timeSinceLevelLoad + 30;
			string dots = string.Empty;
			int i = 0;
			while (tryTime > Time.timeSinceLevelLoad)
			{
				// Once connected, the loop only yields each frame until the 30 seconds end, and
				// then BreakConnect runs as well.
				if (!Virtual.InNetwork())
				{
					dots += ".";
					i++;
					// Shows the attempt count and a growing row of dots; the third try shows 3
					// followed by three dots.
					TryConnect.text = TTryConnect.LastText + " " + i + dots;
					PhotonNetwork.JoinRoom(data.name);
					yield return new WaitForSeconds(5);
				}
				else
				{
					yield return null;
				}
			}
			BreakConnect();
		}
		else
		{
			wrongPassword.SetActive(false);
			GO(MPMenu.Password.ToString());
			pendingRoom = data;
		}
	}

	public void PassConnect()
	{
		// Compares against the last value from PasswordChange; the next edit hides the
		// wrong-password marker again.
		if (Server.Password == Password)
		{
			PhotonNetwork.JoinRoom(pendingRoom.name);
		}
		else
		{
			WrongPassword();
		}
	}

	public void WrongPassword()
	{
		wrongPassword.SetActive(true);
	}

	public void BreakConnect()
	{
		StopCoroutine("connect");
		GO(MPMenu.ServerList.ToString());
	}

	public void PasswordChange(string pass)
	{
		Password = pass;
		wrongPassword.SetActive(false);
	}

	public void GO(string Where)
	{
		// Enum.Parse throws if the name is not an MPMenu member.
		Menu = (MPMenu)System.Enum.Parse(typeof(MPMenu), Where);
		
		foreach(var Page in Pages)
		{
			if (Page.MyMenu == Menu)
			{
				Page.All.SetActive(true);
			}
			else
			{
				Page.All.SetActive(false);
			}
		}
	}
}

[System.Serializable]
public class MPPage
{
	public string Name;
	public GameObject All;
	public MPMenu MyMenu;
}
