// Stand-in for Photon PUN and the Photon Cloud: rooms held by the in-memory server.
using ExitGames.Client.Photon;

public class RoomInfo
{
	public string name { get; private set; }

	public int maxPlayers { get; private set; }

	public Hashtable customProperties { get; private set; }

	public bool removedFromList { get; internal set; }

	public int playerCount { get { return PhotonNetwork.room == this ? 1 : 0; } }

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
