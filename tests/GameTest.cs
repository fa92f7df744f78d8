using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the start does (a fresh data folder, the "Menu" scene) and feeds it the start's events.
public abstract class GameTest : IDisposable
{
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Directory.CreateDirectory(Data);
		Host.PersistentDataPath = Data;
		Console.SetOut(output);
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		Program.Start();
	}

	public virtual void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(Data, true);
	}

	// Each line is an event of the start; a script's exception fails the test.
	protected void Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			Assert.True(Program.Run(line), line + "\n" + output);
			Assert.DoesNotContain("Exception", output.ToString());
		}
	}

	// From the menu into Mission1 (a first visit plays the 3 s intro), then the given seconds of play.
	protected void Mission(float seconds)
	{
		Do("Menu ChangeMenu Singleplayer", "wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	// Hosts a room from the create page and waits for the map, the player and its name.
	protected void HostRoom(string user, string server, params string[] settings)
	{
		Do("Menu ChangeMenu Multiplayer", "MultiPlayer GO CreateServer", "NetworkManager Username " + user, "NetworkManager ServerName " + server);
		Do(settings);
		Do("NetworkManager StartServer", "wait 3");
	}

	protected string Log
	{
		get { return output.ToString(); }
	}

	protected List<string> Screen
	{
		get { return Host.ScreenTexts(); }
	}

	protected static GameObject Obj(string name)
	{
		return Program.Find(name);
	}

	protected static T Get<T>(string name) where T : Component
	{
		return Program.Find(name).GetComponent<T>();
	}
}
