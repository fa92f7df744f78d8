/*
 * Keeps a networked chat log in a UI text box and sends lines through Photon RPCs. Update shows
 * the chat panel only while the local player object exists and is active. It toggles the panel
 * with the Y key through the mobile input wrapper, and sends the input line once a UI callback has
 * set the pending flag. Messages, joins, leaves and kill notices are broadcast via the server, so
 * every client, the sender included, appends them in the RPC handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatSystem : MonoBehaviour
{
	public Text chatBox;
	[SerializeField]
	private InputField inputBox;
	
	string chatString = string.Empty;
	public string username = string.Empty;

	Mobile mobile;
	bool chatOpened = false;
	public bool chatting = false;
	bool SendIt;
	public GameObject ChatObject;

	public Translator ConnectedTR;
	public Translator DisconectTR;
	public Translator PlayerKilled;
	public Translator PlayerWasDeath;
	GameObject Player;
	public PhotonView View;

	void Start ()
	{
		// Outside a network session the component disables itself, so Update never runs.
		if (!Virtual.inNetwork)
		{
			enabled = false;
			return;
		}
		chatBox.text = chatString;
		username = Virtual.NetworkManager.advancedSettings.username;
	}
	
	void Update ()
	{
		if (!Virtual.inNetwork)
		{
			ChatObject.SetActive(false);
			return;
		}
		Player = Virtual.Player;
		mobile = Virtual.mobile;
		// A missing or inactive player hides the panel and skips all input, so a pending send
		// waits until the player is active again.
		if (Player == null || Player != null && !Player.activeSelf)
		{
			ChatObject.SetActive(false);
			return;
		}
		else if (Player != null && Player.activeSelf)
		{
			// The panel follows the state left by the previous frame, so a Y toggle shows up one
			// Update later.
			ChatObject.SetActive(chatOpened);
			
			if (Virtual.mobile.GetKeyDown(KeyCode.Y))
			{
				chatOpened = !chatOpened;
			}
			
			// SendIT only raises this flag, so the RPC goes out from Update and only while the
			// player is active.
			if (SendIt)
			{
				SendText();
				SendIt = false;
			}
		}
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		// Appends the leave notice only locally, because each client gets this callback itself.
		DelCon(player.name);
	}
	
	void SendText()
	{
		// Prefixes the line with the bracketed username, so "abc" typing "hi" sends "[abc]: hi".
		View.RPC("GetText", PhotonTargets.AllViaServer, "["+ username+ "]: " + inputBox.text);
		inputBox.text = string.Empty;
	}
	
	public void SendSystemText(string txt)
	{
		View.RPC("GetText", PhotonTargets.AllViaServer, txt);
	}

	public void Connected(string Name)
	{
		View.RPC("AddCon", PhotonTargets.AllViaServer, Name);
	}

	public void Disconect(string Name)
	{
		View.RPC("DelCon", PhotonTargets.AllViaServer, Name);
	}
	
	[PunRPC]
	void Death(string name)
	{
		chatBox.text = chatBox.text + "\n"+ PlayerWasDeath.LastText + " " + name;
	}
	
	[PunRPC]
	void Killed(string name)
	{
		chatBox.text = chatBox.text + "\n"+ PlayerKilled.LastText + " " + name;
	}

	[PunRPC]
	void AddCon(string name)
	{
		chatBox.text = chatBox.text + "\n"+ ConnectedTR.LastText + " " + name;
	}
	
	[PunRPC]
	void DelCon(string name)
	{
		chatBox.text = chatBox.text + "\n"+ DisconectTR.LastText + " " + name;
	}
	
	public void SendIT()
	{
		SendIt = true;
	}
	
	[PunRPC]
	void GetText(string newText)
	{
		chatBox.text = chatBox.text + "\n" + newText;
		chatString = string.Empty;
		chatting = false;
	}
}
