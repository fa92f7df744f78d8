/*
 * Builds the multiplayer map scene: ground at the world origin, the in-game menus, three spawn
 * points, chat, the kill feed and the free-for-all scoreboard. Chat texts get English and Russian
 * strings through Tr. The scoreboard takes its row template from Resources, and Part, defined
 * here, finds that template's children by name.
 */
using UnityEngine;
using UnityEngine.UI;

// Build index 2: the multiplayer map of NetworkManager.Maps; NetworkManager spawns the "Player" prefab at a spawn point.
public static partial class Scenes
{
	static void Map()
	{
		Ground(0, 0);
		Control();
		for (int i = 0; i < 3; i++)
		{
			// The spawn points stand at x = 0, 10 and 20 and are tagged "SpawnPoint".
			Go("SpawnPoint" + i, null, i * 10, 0, 0).tag = "SpawnPoint";
		}

		ChatSystem chat = Add<ChatSystem>("Chat");
		chat.View = chat.gameObject.AddComponent<PhotonView>();
		chat.chatBox = Label("ChatBox", chat.transform);
		chat.ChatObject = UI("ChatPanel", chat.transform);
		Set(chat, "inputBox", UI<InputField>("ChatInput", chat.ChatObject.transform));
		chat.ConnectedTR = Tr(chat.gameObject, "connected:", "подключился:");
		chat.DisconectTR = Tr(chat.gameObject, "disconnected:", "отключился:");
		chat.PlayerKilled = Tr(chat.gameObject, "killed by", "убит игроком");
		chat.PlayerWasDeath = Tr(chat.gameObject, "died:", "погиб:");

		DeadSyncer ds = Add<DeadSyncer>("DeadSyncer");
		ds.View = ds.gameObject.AddComponent<PhotonView>();
		ShowDead sd = Add<ShowDead>("KillFeed");
		// The kill feed has three row slots, each hidden by Off until it is used.
		sd.Ready = new DeadReady[3];
		for (int i = 0; i < 3; i++)
		{
			DeadReady r = new DeadReady();
			r.All = Off(UI("Kill" + i, sd.transform));
			r.Killer = Label("Killer" + i, r.All.transform);
			r.Dead = Label("Victim" + i, r.All.transform);
			r.Weapon = UI<Image>("KillWeapon" + i, r.All.transform);
			sd.Ready[i] = r;
		}

		FFAController ffa = Add<FFAController>("FFA");
		ffa.View = ffa.gameObject.AddComponent<PhotonView>();
		ffa.All = UI("Scoreboard", ffa.transform);
		ffa.ChildHere = UI("ScoreList", ffa.All.transform).transform;
		ffa.ShowTime = Label("RoundTime", ffa.transform);
		ffa.Winner = Label("Winner", ffa.transform);
		ffa.WinnerText = Tr(ffa.gameObject, "Winner:", "Победитель:");
		GameObject row = Asset("FFARow");
		ffa.AllReady = row;
		ffa.Username = Part<Text>(row, "RowUser");
		ffa.Kills = Part<Text>(row, "RowKills");
		ffa.Deaths = Part<Text>(row, "RowDeaths");
		ffa.Source = Part<Text>(row, "RowScore");
	}

	// The component T of the descendant named name (a template's part).
	public static T Part<T>(GameObject g, string name) where T : Component
	{
		// The search is depth-first in child order, and the first match wins. A child with the
		// right name but no T yields null, and the search moves on to its siblings without looking
		// inside that child. When nothing matches, the result is null.
		foreach (Transform c in g.transform)
		{
			T found = c.name == name ? c.GetComponent<T>() : Part<T>(c.gameObject, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
