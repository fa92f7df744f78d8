// Stand-in for Photon PUN and the Photon Cloud: one client in this process and an in-memory server whose rooms last for the process
// (the other players of a room are played by PhotonRemote).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
	static readonly List<Room> rooms = new List<Room>();
	static bool connected;
	static int lastViewId = 1000;

	public static readonly PhotonPlayer player = new PhotonPlayer();
	public static bool automaticallySyncScene;

	public static Room room { get; private set; }

	public static bool inRoom { get { return room != null; } }

	/// <summary>
	/// In this stub any client in a room counts as master, while in PUN only one client of the room
	/// is master.
	/// </summary>
	public static bool isMasterClient { get { return inRoom; } }

	public static bool connectedAndReady { get { return connected; } }

	public static ConnectionState connectionState { get { return connected ? ConnectionState.Connected : ConnectionState.Disconnected; } }

	public static PeerState connectionStateDetailed { get { return !connected ? PeerState.PeerCreated : inRoom ? PeerState.Joined : PeerState.JoinedLobby; } }

	public static string playerName { get { return player.name; } set { player.name = value; } }

	public static PhotonPlayer[] playerList
	{
		get
		{
			List<PhotonPlayer> all = new List<PhotonPlayer> { player };
			if (inRoom)
				all.AddRange(room.others);
			return all.ToArray();
		}
	}

	/// <summary>
	/// This stub connects at once and sends no callback, while PUN connects in the background and
	/// reports through its callbacks.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connected)
			return false;
		connected = true;
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		return new List<RoomInfo>(rooms).ToArray();
	}

	public static int GetPing()
	{
		return 0;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connected || inRoom)
			return false;
		Room target = rooms.Find(r => r.name == roomName);
		if (target == null)
		{
			target = new Room(roomName, roomOptions);
			rooms.Add(target);
		}
		Join(target);
		return true;
	}

	/// <summary>
	/// An unknown room gives false in this stub, while PUN returns true and reports the failure
	/// later through OnPhotonJoinRoomFailed.
	/// </summary>
	public static bool JoinRoom(string roomName)
	{
		Room target = rooms.Find(r => r.name == roomName);
		if (!connected || inRoom || target == null)
			return false;
		Join(target);
		return true;
	}

	static void Join(Room target)
	{
		room = target;
		player.ID = 1;
		SendToAll("OnJoinedRoom", null);
	}

	// PUN's callbacks: the message goes to every active MonoBehaviour.
	internal static void SendToAll(string message, object value)
	{
		List<GameObject> receivers = new List<GameObject>();
		foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
			if (!receivers.Contains(script.gameObject))
				receivers.Add(script.gameObject);
		foreach (GameObject receiver in receivers)
			if (receiver != null)
				receiver.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	public static bool LeaveRoom()
	{
		if (!inRoom)
			return false;
		Cleanup(view => true);
		room = null;
		player.ID = -1;
		return true;
	}

	// The objects instantiated over the network that leave with their player (PUN cleans them up at once).
	internal static void Cleanup(System.Predicate<PhotonView> leaving)
	{
		foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
			if (view && view.ownerId != 0 && leaving(view))
				Object.DestroyImmediate(view.gameObject);
	}

	public static void LoadLevel(string levelName)
	{
		SceneManager.LoadScene(levelName);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, player);
	}

	// The client of owner instantiates: its views are owner's.
	internal static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
	{
		if (!inRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		GameObject clone = (GameObject)Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in clone.GetComponentsInChildren<PhotonView>())
		{
			view.viewID = ++lastViewId;
			view.ownerId = owner.ID;
		}
		return clone;
	}

	public static void Destroy(GameObject targetGo)
	{
		Object.Destroy(targetGo);
	}
}
