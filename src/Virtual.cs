/*
 * Keeps static references to the game's shared objects and routes instantiate and destroy through
 * Photon while the client is in a room, otherwise through Unity locally.
 */
using UnityEngine;

public static class Virtual
{
	public static GameObject Player;
	public static Mobile mobile;
	public static Transform HeadPoint;
	public static GameController GameControl;
	public static Weapons Weapons;
	public static NetworkManager NetworkManager;
	public static NativeController Native;
	public static SaveLoader Save;
	public static Loader Loader;
	public static DeadSyncer DeadSyncer;
	public static MissionLocal LocalMission;
	public static UniStormWeatherSystem_C Weather;

	public static bool inNetwork
	{
		get { return PhotonNetwork.inRoom; }
	}

	public static bool InNetwork()
	{
		return PhotonNetwork.inRoom;
	}

	public static GameObject Instantiate(GameObject go, Vector3 position, Quaternion rotation, Where where)
	{
		// Where.Local forces a local copy even in a room. Networked copies are found by the
		// prefab's name, so the prefab must be loadable under that name.
		if (where == Where.Local || !inNetwork)
		{
			return (GameObject)Object.Instantiate(go, position, rotation);
		}
		return PhotonNetwork.Instantiate(go.name, position, rotation, 0);
	}

	public static void Destroy(GameObject go)
	{
		// Only objects with a PhotonView are destroyed over the network, and everything else is
		// destroyed locally even in a room.
		if (inNetwork && go.GetComponent<PhotonView>() != null)
		{
			PhotonNetwork.Destroy(go);
		}
		else
		{
			Object.Destroy(go);
		}
	}

	public static RectTransform rectTransform(this Transform tr)
	{
		return tr.GetComponent<RectTransform>();
	}
}
