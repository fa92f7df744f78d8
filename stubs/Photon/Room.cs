// Stand-in for Photon PUN and the Photon Cloud: rooms held by the in-memory server.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
	public string name { get; private set; }

	public int maxPlayers { get; private set; }

	public Hashtable customProperties { get; private set; }

	public bool removedFromList { get; internal set; }

	// The players of other clients in this room (PhotonRemote).
	internal readonly List<PhotonPlayer> others = new List<PhotonPlayer>();

	public int playerCount { get { return others.Count + (PhotonNetwork.room == this ? 1 : 0); } }

	internal RoomInfo(string roomName, RoomOptions options)
	{
		name = roomName;
		maxPlayers = options.maxPlayers;
		customProperties = options.customRoomProperties ?? new Hashtable();
	}
}

public class Room : RoomInfo
{
	internal Room(string roomName, RoomOptions options) : base(roomName, options)
	{
	}
}

public class RoomOptions
{
	public Hashtable customRoomProperties;
	public byte maxPlayers;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}
