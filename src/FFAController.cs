/*
 * Runs a free-for-all round with a five-minute clock and a scoreboard. The master client owns the
 * end time and sends the remaining seconds to the others every second. When time runs out, it
 * picks the top scorer, announces it to all, and zeroes scores and the kill and death properties.
 * A loop that reschedules itself every 0.1 s rebuilds the scoreboard rows, sorted by score, while
 * the game-mode menu is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FFAController : MonoBehaviour
{

	List <GameObject> Spawned = new List<GameObject>();

	public GameObject All;
	GameController Game;
	public Text Username;
	public Text Kills;
	public Text Deaths;
	public Text Source;
	public GameObject AllReady;
	public Transform ChildHere;
	public float EndTime;
	public PhotonView View;
	public Text ShowTime;
	public Text Winner;
	public Translator WinnerText;
	
	void Start () 
	{
		All.SetActive(false);
		Winner.enabled = false;
		if (PhotonNetwork.isMasterClient)
		{
			// 5 * 60 = 300 seconds from now on this client's level clock.
			EndTime = Time.timeSinceLevelLoad + 5 * 60;
			
			SyncTime();
		}
		
		NoUpdate();
	}
	
	void SyncTime()
	{
		// Sends remaining time rather than an absolute time, because each client's
		// timeSinceLevelLoad differs.
		View.RPC("SyncNawTime", PhotonTargets.Others, (EndTime - Time.timeSinceLevelLoad));
		
		if (EndTime < Time.timeSinceLevelLoad)
		{
			Restart();
		}
		
		// Reschedules itself every second for as long as this object lives.
		Invoke("SyncTime", 1);
	}
	
	void Restart()
	{
		EndTime = Time.timeSinceLevelLoad + 5 * 60;
		
		string nick = string.Empty;
		// Starting at -1 lets a player with score 0 win. On ties the earlier player in the list
		// keeps the title, since the comparison is strict.
		int score = -1;
		foreach(var P in PhotonNetwork.playerList)
		{
			if (P.GetScore() > score)
			{
				score = P.GetScore();
				nick = P.name;
			}
		}
		
		View.RPC("ShowWinner", PhotonTargets.All, nick);
		
		foreach(var P in PhotonNetwork.playerList)
		{
			P.SetScore(0);
			P.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"Dead", 0}});
			P.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"Kill", 0}});
		}
	}
	
	[PunRPC]
	void ShowWinner(string nick)
	{
		Winner.enabled = true;
		Winner.text = WinnerText.LastText + " " + nick;
		Invoke("Disable", 10);
	}
	
	void Disable()
	{
		Winner.enabled = false;
	}
	
	[PunRPC]
	void SyncNawTime(float t)
	{
		EndTime = Time.timeSinceLevelLoad + t;
	}
	
	public void Close()
	{
		if (Virtual.GameControl != null)
		{
			Virtual.GameControl.ChangeMenu("Game");
		}
	}
	
	void Update ()
	{
		// Example: 125.7 s left truncates to 125 and shows as 2:5, because seconds are not
		// zero-padded.
		var sec = ((int)(EndTime - Time.timeSinceLevelLoad) % 60);
		var min = ((int)(EndTime - Time.timeSinceLevelLoad)) / 60;
		ShowTime.text = min + ":" + sec;

	}

	void NoUpdate ()
	{
		if (Virtual.GameControl && Virtual.GameControl.curMenu == GameMenu.GameMode)
		{
			All.SetActive(true);
			int row = 0;
			foreach (var O in Spawned)
			{
				Destroy(O);
			}
			Spawned.Clear();

			List<PhotonPlayer> AllPlay = new List<PhotonPlayer>(PhotonNetwork.playerList);
			// Bubble sort by descending score. Swaps happen only on strict less-than, so equal
			// scores keep their list order.
			if (AllPlay.Count > 1)
			{
				PhotonPlayer Temp = null;
				for(int j = 0;j < AllPlay.Count - 1; j++)
					
				{
					for(int i = 0;i < AllPlay.Count - j - 1;i++)
						
					{
						if(AllPlay[i].GetScore() < AllPlay[i + 1].GetScore())
						{
							Temp = AllPlay[i + 1];
							AllPlay[i + 1] = AllPlay[i];
							AllPlay[i] = Temp;
						}
					}
				}
			}

			foreach (var P in AllPlay)
			{
				Username.text = P.name;
				object s;
				// Kill and death texts change only when the player has a Kill property.
				if (P.customProperties.TryGetValue("Kill", out s))
				{
					Kills.text = "" + (int)s;
					P.customProperties.TryGetValue("Dead", out s);
					Deaths.text = "" + (int)s;
				}
				Source.text = "" + P.GetScore();

				// The template's Text fields are filled first and then cloned, so each row copies
				// the values set just above.
				GameObject entry = Instantiate(AllReady);
				Spawned.Add(entry);
				var tr = entry.transform;
				tr.SetParent(ChildHere);
				tr.localScale = Vector3.one;
				tr.rotation = ChildHere.rotation;
				// Rows sit 56 units apart from -43 down, so row 2 lands at -43 + 2 * -56 = -155.
				tr.rectTransform().anchoredPosition = new Vector2(0,-43 + (row*-56));
				row++;
			}
			var size = ChildHere.rectTransform().sizeDelta;
			// Content height is 57 units per player.
			size.y = 57 * PhotonNetwork.playerList.Length;
			ChildHere.rectTransform().sizeDelta = size;
		}
		else
		{
			All.SetActive(false);
		}
		
		Invoke("NoUpdate", 0.1f);
	}
}
