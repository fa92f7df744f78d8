/*
 * Drives multiplayer play through the GameTest harness and Photon. Most tests host a room with
 * HostRoom or StartServer, then use scripted Do commands to act on the game, where "remote"
 * commands and PhotonRemote stand in for other clients. The asserts then read room data, server
 * list rows, chat text, synced copies, damage and the FFA scoreboard. Row finds a list entry by
 * its displayed name so that JoinServer can be sent to it. Code calls the game's own private
 * room-name builder so that rooms can be created directly and still parse back through ServerInfo.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests : GameTest
{
	// Hosts a room, then goes back to the menu, whose list refreshes.
	void HostAndLeave(string server, params string[] settings)
	{
		HostRoom("Ann", server, settings);
		// The two-second wait comes between leaving the room and opening the Multiplayer page, so
		// the rows read afterwards come from a list fetched after the host left.
		Do("GameController ChangeMenu MainMenu", "wait 2", "Menu ChangeMenu Multiplayer");
	}

	// The list row of the server so named ("ServerButton(Clone)#n"), or null.
	static string Row(string server)
	{
		// n counts only the ServerButton clones that did not match, in the order FindObjectsOfType
		// returns them. If the third button found is the match, n is 2 and the result is
		// "ServerButton(Clone)#2".
		int n = 0;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.name == "ServerButton(Clone)")
			{
				if (Scenes.Part<Text>(t.gameObject, "ServerName").text == server)
				{
					return t.name + "#" + n;
				}
				n++;
			}
		}
		// Returns null when no row shows that name; the absence asserts rely on this.
		return null;
	}

	// The room name the game makes of a ServerInfo (NetworkManager.GetServerName).
	static string Code(ServerInfo info)
	{
		// Finds the private instance method by reflection and runs it on the NetworkManager
		// object. If the method is renamed, GetMethod returns null and Invoke throws a
		// NullReferenceException.
		return (string)typeof(NetworkManager).GetMethod("GetServerName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<NetworkManager>("NetworkManager"), new object[] { info });
	}

	static string Room
	{
		// Parses the encoded Photon room name back into a ServerInfo, so asserts compare the
		// display name; returns null outside a room.
		get { return PhotonNetwork.inRoom ? new ServerInfo(PhotonNetwork.room.name).Name : null; }
	}

	[Fact]
	public void HostStartsServerAndSpawnsNamedPlayer()
	{
		HostRoom("Bob", "Host7", "NetworkManager MaxPlayers 6", "NetworkManager ServerPort 25001", "NetworkManager ChangeMap 0", "NetworkManager ChangeGameMode 0");
		ServerInfo info = new ServerInfo(PhotonNetwork.room.name);
		// A single tuple compare checks the name, map, mode and password flag that were decoded
		// from the room name.
		Assert.Equal(("Host7", 0, 0, false), (info.Name, info.Map, info.GameMode, info.password));
		Assert.Equal(6, PhotonNetwork.room.maxPlayers);
		Assert.Equal(Scenes.MapScene, SceneManager.GetActiveScene().name);
		Vector3 at = Obj("Player(Clone)").transform.position;
		// The player must appear within half a metre of some spawn point; which one is not fixed.
		Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPoint"), s => Vector3.Distance(s.transform.position, at) < 0.5f);
		Assert.Equal("Bob", PhotonNetwork.player.name);
		// Kill and Dead start at zero; the FFA test later checks that the round reset puts Kill
		// back to zero.
		Assert.Equal(0, PhotonNetwork.player.customProperties["Kill"]);
		Assert.Equal(0, PhotonNetwork.player.customProperties["Dead"]);
		Assert.Contains("connected: Bob", Get<Text>("ChatBox").text);
	}

	[Fact]
	public void HostRefusesBadSettingsAndCapsPlayersAtEight()
	{
		Do("Menu ChangeMenu Multiplayer", "NetworkManager ServerName Refuse7", "NetworkManager Username Ann");
		Do("NetworkManager ServerPort 0", "NetworkManager StartServer");
		Assert.False(PhotonNetwork.inRoom);
		// 70000 is above the highest TCP/UDP port, 65535.
		Do("NetworkManager ServerPort 70000", "NetworkManager StartServer");
		Assert.False(PhotonNetwork.inRoom);
		Do("NetworkManager ServerPort 25000", "NetworkManager MaxPlayers 0", "NetworkManager StartServer");
		Assert.False(PhotonNetwork.inRoom);
		// The empty username is what refuses this start. MaxPlayers 9 stays set through the
		// successful start below, which gives a room of 8, so 9 is capped, not refused.
		Do("NetworkManager Username", "NetworkManager MaxPlayers 9", "NetworkManager StartServer");
		Assert.False(PhotonNetwork.inRoom);
		// Password protection with no password set is refused.
		Do("NetworkManager Username Ann", "NetworkManager PasswordProtected true", "NetworkManager StartServer");
		Assert.False(PhotonNetwork.inRoom);
		Do("NetworkManager PasswordProtected false", "NetworkManager StartServer");
		Assert.Equal("Refuse7", Room);
		Assert.Equal(8, PhotonNetwork.room.maxPlayers);
	}

	[Fact]
	public void ServerListShowsLeftRoomWithThePlayerStillIn()
	{
		HostRoom("Ann", "List8", "NetworkManager MaxPlayers 6", "NetworkManager PasswordProtected true", "NetworkManager Password pw");
		// Bob is joined before Ann leaves, so the row shows one player of 6.
		Do("remote join Bob", "GameController ChangeMenu MainMenu", "wait 2", "Menu ChangeMenu Multiplayer");
		GameObject row = Obj(Row("List8"));
		Assert.Equal("1/6", Scenes.Part<Text>(row, "ServerPlayers").text);
		Assert.Equal("Desert", Scenes.Part<Text>(row, "ServerMap").text);
		Assert.Equal("FFA", Scenes.Part<Text>(row, "ServerMode").text);
		Assert.True(Scenes.Part<Image>(row, "ServerLock").enabled);
	}

	[Fact]
	public void ServerListSkipsUnknownMapOrMode()
	{
		// NoMap8 uses map 5 and NoMode8 uses mode 3, values the list does not show, while Known8
		// uses map 0 and mode 0 like a hosted room.
		foreach (ServerInfo info in new[] { new ServerInfo("NoMap8", "", 5, 0, false), new ServerInfo("NoMode8", "", 0, 3, false), new ServerInfo("Known8", "", 0, 0, false) })
		{
			// Each room is created under the game's encoded name and left at once, so the client
			// is back in the lobby when the list is read.
			PhotonNetwork.JoinOrCreateRoom(Code(info), new RoomOptions { maxPlayers = 4 }, TypedLobby.Default);
			PhotonNetwork.LeaveRoom();
		}
		Do("wait 2");
		Assert.NotNull(Row("Known8"));
		Assert.Null(Row("NoMap8"));
		Assert.Null(Row("NoMode8"));
	}

	[Fact]
	public void JoinOpenRoomFromList()
	{
		HostAndLeave("Join9");
		Assert.False(PhotonNetwork.inRoom);
		// Row gives the row's object name, and appending " JoinServer" sends that command to that
		// row.
		Do(Row("Join9") + " JoinServer", "wait 1");
		Assert.Equal("Join9", Room);
		Assert.Equal(Scenes.MapScene, SceneManager.GetActiveScene().name);
		Assert.NotNull(Obj("Player(Clone)"));
	}

	[Fact]
	public void LockedRoomAsksPasswordRefusesWrongAndBreaksBackToList()
	{
		HostAndLeave("Lock9", "NetworkManager PasswordProtected true", "NetworkManager Password secret");
		// A locked room opens the password page instead of joining.
		Do(Row("Lock9") + " JoinServer", "wait 0.1");
		Assert.NotNull(Obj("PagePassword"));
		Do("MultiPlayer PasswordChange nope", "MultiPlayer PassConnect");
		Assert.Contains("Wrong password", Screen);
		Assert.False(PhotonNetwork.inRoom);
		Do("MultiPlayer BreakConnect");
		Assert.Null(Obj("PagePassword"));
		Assert.NotNull(Obj("PageServerList"));
		// After BreakConnect returns to the list, the same row is joined again with the right
		// password.
		Do(Row("Lock9") + " JoinServer", "wait 0.1", "MultiPlayer PasswordChange secret", "MultiPlayer PassConnect", "wait 1");
		Assert.Equal("Lock9", Room);
		Assert.Equal(Scenes.MapScene, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ChatOpensWithYAndPostsNamedText()
	{
		HostRoom("Cid", "Chat10");
		ChatSystem chat = Get<ChatSystem>("Chat");
		Assert.False(chat.ChatObject.activeSelf);
		Do("Player(Clone) SetKeyDown Y", "wait 0.1");
		Assert.True(chat.ChatObject.activeSelf);
		Do("ChatInput text hello all", "Chat SendIT", "wait 0.1");
		Assert.EndsWith("\n[Cid]: hello all", chat.chatBox.text);
		// Sending clears the input field.
		Assert.Equal("", Get<InputField>("ChatInput").text);
		Do("remote join Gus", "remote rpc Chat AddCon Gus", "remote leave Gus", "wait 0.1");
		// The connect and disconnect lines come last and in that order.
		Assert.EndsWith("\nconnected: Gus\ndisconnected: Gus", chat.chatBox.text);
		// A message arriving while the local player is typing must leave the typed text in the
		// field.
		Do("ChatInput text half", "remote rpc Chat GetText [Hal]:hi", "wait 0.1");
		Assert.Equal("half", Get<InputField>("ChatInput").text);
	}

	// Another client's player: its copy here takes no input, shows its name, follows its Sync and cloth RPCs, and goes when it leaves.
	[Fact]
	public void AnotherPlayersCopyMovesDressesAndLeaves()
	{
		HostRoom("Hal", "Copy14");
		Do("remote join Bob", "remote spawn Bob Player 10,0,0", "wait 0.5");
		GameObject copy = Obj("Player(Clone)#1");
		Assert.Equal("Bob", copy.GetComponentInChildren<TextMesh>().text);
		// The copy runs neither movement nor weapons, and the single camera shows that it adds no
		// camera of its own.
		Assert.False(copy.GetComponent<Mobile>().enabled || copy.GetComponent<Weapons>().enabled);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Camera>());
		// The Sync arguments are rotation, then position. UpdateCloth takes one name per cloth
		// slot, with None for an empty slot. The one-second wait lets the copy settle within 0.01
		// of the target.
		Do("remote rpc Player(Clone)#1 Sync 0,90,0 20,0,5", "remote rpc Player(Clone)#1 UpdateCloth Hair2 Face1 Helmet1 None Shirt2 None None None None Pants2 Shoes2", "wait 1");
		Assert.True(Vector3.Distance(new Vector3(20, 0, 5), copy.transform.position) < 0.01f);
		Assert.Equal(90, copy.transform.eulerAngles.y, 1);
		ClothSync cloths = copy.GetComponent<ClothSync>();
		Assert.True(cloths.GetClothBase("Helmet1").Cloth.activeSelf && cloths.GetClothBase("Shirt2").Cloth.activeSelf);
		// Shirt2 was chosen, so Shirt1 stays hidden.
		Assert.False(cloths.GetClothBase("Shirt1").Cloth.activeSelf);
		Do("remote leave Bob", "wait 0.1");
		Assert.Null(Obj("Player(Clone)#1"));
		Assert.NotNull(Obj("Player(Clone)"));
	}

	// The owner's synced rigidbody keeps its physics.
	[Fact]
	public void OwnSyncedBodyKeepsItsPhysics()
	{
		HostRoom("Jo", "Body14");
		Rigidbody rg = new GameObject("Car").AddComponent<Rigidbody>();
		rg.useGravity = true;
		// Assigning rg on the player's own SyncPos must not make the body kinematic or turn off
		// its gravity.
		Get<SyncPos>("Player(Clone)").rg = rg;
		Do("wait 0.1");
		Assert.True(rg.useGravity && !rg.isKinematic);
	}

	// Bob's bullet flies at Cat: its copy here sends no damage (Bob's client does).
	[Fact]
	public void OthersBulletCopyHereSendsNoDamage()
	{
		HostRoom("Ida", "Shot14");
		Do("remote join Bob", "remote join Cat", "remote spawn Cat Player 0,0,20", "wait 0.5");
		// Owned by Bob, the bullet starts 10 m in front of Cat's copy at z 20 and flies along +z
		// at 60 units per second.
		PhotonRemote.Spawn(PhotonRemote.Find("Bob"), "Bullet", new Vector3(0, 1, 10), Quaternion.identity).GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 60);
		Do("wait 1");
		// Player(Clone)#1 is Cat's copy; its health stays at 100 because this client does not
		// apply damage for Bob's bullet.
		Assert.Equal(100, Get<MainHealth>("Player(Clone)#1").Health);
	}

	// The kill a second client's bullet would send: the player killed by itself with the AK.
	static void KillPlayer()
	{
		// 200 damage is above the 100 starting health. The arguments are the amount, a flag, the
		// killer (the local player itself) and the weapon name.
		Get<MainHealth>("Player(Clone)").View.RPC("MPApplyDamage", PhotonTargets.All, 200f, false, PhotonNetwork.player, "AK");
	}

	[Fact]
	public void FfaRoundScoreboardTimerWinnerAndReset()
	{
		HostRoom("Dan", "Ffa11");
		// The score is read before the kill, because the kill adds one: a score of s is shown as s
		// + 1.
		int score = PhotonNetwork.player.GetScore();
		KillPlayer();
		Do("GameController ChangeMenu GameMode", "wait 0.2");
		Assert.NotNull(Obj("Scoreboard"));
		Assert.Equal("Dan", Get<Text>("RowUser").text);
		Assert.Equal("1", Get<Text>("RowKills").text);
		Assert.Equal("1", Get<Text>("RowDeaths").text);
		Assert.Equal("" + (score + 1), Get<Text>("RowScore").text);
		Assert.Equal("4:56", Get<Text>("RoundTime").text);
		// The round has ended within 301 seconds, after which the winner is shown and the score,
		// the Kill property and the row are all back to zero.
		Do("wait 301");
		Assert.Equal("Winner: Dan", Get<Text>("Winner").text);
		Assert.Equal(0, PhotonNetwork.player.GetScore());
		Assert.Equal(0, PhotonNetwork.player.customProperties["Kill"]);
		Assert.Equal("0", Get<Text>("RowKills").text);
		Do("FFA Close", "wait 0.2");
		// Closing the FFA page returns to the in-game menu and removes the scoreboard.
		Assert.Equal(GameMenu.Game, Get<GameController>("GameController").curMenu);
		Assert.Null(Obj("Scoreboard"));
	}

	[Fact]
	public void ScoreboardListsTopScoreFirst()
	{
		HostRoom("Kim", "Top11");
		Do("remote join Bob", "remote set Bob score 99", "GameController ChangeMenu GameMode", "wait 0.2");
		// Bob's 99 outranks Kim, so the first RowUser found is Bob's.
		Assert.Equal("Bob", Get<Text>("RowUser").text);
	}

	[Fact]
	public void KillFeedShowsKillThenHides()
	{
		HostRoom("Eve", "Feed12");
		KillPlayer();
		Do("wait 0.1");
		Assert.Equal("Eve", Get<Text>("Killer0").text);
		Assert.Equal("Eve", Get<Text>("Victim0").text);
		// A self-kill shows the killer in green, while a kill by Bob further down shows red.
		Assert.Equal(Color.green, Get<Text>("Killer0").color);
		Assert.Equal("AK", Get<Image>("KillWeapon0").sprite.name);
		// Only one feed entry exists; Kill1 would be a second one.
		Assert.Null(Obj("Kill1"));
		Assert.Contains("\nkilled by Eve\ndied: Eve", Get<Text>("ChatBox").text);
		Do("wait 5");
		Assert.Null(Obj("Kill0"));
		// The RPC names Bob as the killer, and that kill raises Bob's score to 1.
		Do("remote join Bob", "wait 5", "remote rpc Player(Clone) MPApplyDamage 200 false Bob AK", "wait 0.1");
		Assert.Equal(new[] { "Bob", "Eve" }, new[] { Get<Text>("Killer0").text, Get<Text>("Victim0").text });
		Assert.Equal(Color.red, Get<Text>("Killer0").color);
		Assert.Equal(1, PhotonRemote.Find("Bob").GetScore());
	}

	[Fact]
	public void DeathShowsCountdownThenRespawnsAtSpawnPoint()
	{
		HostRoom("Fay", "Dead13");
		// ApplyDamage has no killer argument, unlike MPApplyDamage.
		Get<MainHealth>("Player(Clone)").View.RPC("ApplyDamage", PhotonTargets.All, 200f, false);
		Do("wait 0.5");
		Assert.Null(Obj("Player(Clone)"));
		// The countdown shows 10 right after death and 1 after nine more seconds; one more second
		// respawns the player and removes the body.
		Assert.Equal("10", Get<Text>("RespawnTimer").text);
		Do("wait 9");
		Assert.Equal("1", Get<Text>("RespawnTimer").text);
		Do("wait 1");
		Assert.Null(Obj("DeadPlayer(Clone)"));
		Vector3 at = Obj("Player(Clone)").transform.position;
		Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPoint"), s => Vector3.Distance(s.transform.position, at) < 0.5f);
	}
}
