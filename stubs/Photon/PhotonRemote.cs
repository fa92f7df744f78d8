// Stand-in for the Photon Cloud's side and the other clients of the current room (as UnityEngine.Host is Unity's embedding
// program): another player joins, its client instantiates a networked prefab and sends RPCs that arrive here, and it leaves.
using UnityEngine;

public static class PhotonRemote
{
	static int lastId = 1;

	public static PhotonPlayer Join(string playerName)
	{
		PhotonPlayer joined = new PhotonPlayer(++lastId, playerName);
		PhotonNetwork.room.others.Add(joined);
		return joined;
	}

	// A player of the room by name.
	public static PhotonPlayer Find(string playerName)
	{
		return System.Array.Find(PhotonNetwork.playerList, p => p.name == playerName);
	}

	// The other player's client instantiates: the copy here is that player's (isMine false).
	public static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		return PhotonNetwork.Instantiate(prefabName, position, rotation, owner);
	}

	// An RPC from another client arrives at the view here.
	public static void Rpc(PhotonView view, string methodName, params object[] parameters)
	{
		view.Receive(methodName, parameters);
	}

	// The player leaves: the objects its client instantiated are removed, and everyone hears of it.
	public static void Leave(PhotonPlayer leaving)
	{
		PhotonNetwork.Cleanup(view => view.ownerId == leaving.ID);
		PhotonNetwork.room.others.Remove(leaving);
		PhotonNetwork.SendToAll("OnPhotonPlayerDisconnected", leaving);
	}
}
