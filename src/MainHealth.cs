/*
 * Tracks a player's health and armor. The single-player and multiplayer RPCs both go through
 * TakeDamage and end in Die once the owner runs out of health. The multiplayer path also records
 * the kill for the feed, the score, the stored counters and chat.
 */
using UnityEngine;

public class MainHealth : MonoBehaviour
{
	public float Health = 100;
	public float Armor;
	public PhotonView View;
	public GameObject DeadPlayer;
	bool Dead;

	void Start ()
	{
		// Only the owning client, or any client when offline, registers as Virtual.Player.
		if (View.isMine || !Virtual.inNetwork)
		{
			Virtual.Player = gameObject;
		}
	}

	[PunRPC]
	public void ApplyDamage(float dmg, bool flamethrower)
	{
		if (TakeDamage(dmg))
		{
			Die();
		}
	}

	[PunRPC]
	public void MPApplyDamage(float dmg, bool flamethrower, PhotonPlayer killer, string weapon)
	{
		if (TakeDamage(dmg))
		{
			PhotonPlayer dead = View.owner;
			// In order: the kill-feed RPC, +1 score for the killer, the Kill and Dead counters
			// read and rewritten, then the two chat RPCs.
			Virtual.DeadSyncer.View.RPC("AddPlayer", PhotonTargets.All, dead, killer, weapon);
			killer.AddScore(1);
			killer.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"Kill", Count(killer, "Kill") + 1}});
			dead.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"Dead", Count(dead, "Dead") + 1}});
			ChatSystem chat = FindObjectOfType<ChatSystem>();
			chat.View.RPC("Killed", PhotonTargets.AllViaServer, killer.name);
			chat.View.RPC("Death", PhotonTargets.AllViaServer, dead.name);
			Die();
		}
	}

	// Armor takes the damage first; true once, on the owner, when health runs out.
	bool TakeDamage(float dmg)
	{
		// Example: Armor 30 and dmg 50 give Armor -20, so Health 100 becomes 80 and Armor returns
		// to 0. With no armor, the full dmg comes off Health.
		Armor -= dmg;
		if (Armor < 0)
		{
			Health += Armor;
			Armor = 0;
		}
		// The Dead flag keeps Die from running twice, and clients that don't own the player never
		// report a death.
		return Health <= 0 && !Dead && (View.isMine || !Virtual.inNetwork);
	}

	int Count(PhotonPlayer player, string key)
	{
		object s;
		player.customProperties.TryGetValue(key, out s);
		// A missing key counts as 0, and a stored value must be an int.
		return s == null ? 0 : (int)s;
	}

	void Die()
	{
		Dead = true;
		Virtual.Instantiate(DeadPlayer, transform.position, transform.rotation, Where.OnClient);
		Virtual.Destroy(gameObject);
	}
}
