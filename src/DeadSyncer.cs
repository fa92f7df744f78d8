/*
 * Keeps a short-lived list of kill records received by RPC and registers itself globally at start.
 * Each record names the killer, the dead player and the weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeadSyncer : MonoBehaviour
{
	public PhotonView View;
	public List <DeadPlayerSync> Players = new List<DeadPlayerSync>();

	void Start () 
	{
		Virtual.DeadSyncer = this;
	}

	void DeleteLastKill()
	{
		if (Players.Count > 0)
		{
			Players.RemoveAt(0);
		}
	}

	[PunRPC]
	void AddPlayer(PhotonPlayer Dead, PhotonPlayer Killer, string Weapon)
	{
		Players.Add(new DeadPlayerSync(Weapon, Killer, Dead));
		
		// Each kill schedules exactly one removal after 5 seconds. New records are appended and
		// the removal takes index 0, so each record lasts about 5 seconds.
		Invoke("DeleteLastKill", 5);
	}
}

[System.Serializable]
public class DeadPlayerSync
{
	public PhotonPlayer Killer;
	public PhotonPlayer Dead;
	public string Weapon;

	public DeadPlayerSync (string weapon, PhotonPlayer killer, PhotonPlayer dead)
	{
		Weapon = weapon;
		Killer = killer;
		Dead = dead;
	}

}
