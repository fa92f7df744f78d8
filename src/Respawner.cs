/*
 * Shows a respawn countdown, then respawns the player. Offline it reloads the current scene;
 * online it network-spawns the player prefab at a random tagged spawn point. Either way it then
 * destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Respawner : MonoBehaviour 
{
	public GameObject Player;

	public PhotonView View;

	private int RespawnTime = 10;

	public Text Timer;
	void Start () 
	{
		// Runs offline, or online only for the locally owned view.
		if (View.isMine && Virtual.inNetwork || !Virtual.inNetwork)
		{
			NoUpdate ();
			Invoke ("SpawnPlayer", 10f);
		}

	}
	void NoUpdate()
	{
		Timer.text = "" + RespawnTime;
		RespawnTime -= 1;
		// Reschedules itself every second, so the text reads 10, 9, 8… while the separate
		// 10-second spawn timer runs.
		Invoke ("NoUpdate", 1f);
	}
	void SpawnPlayer ()
	{
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag ("SpawnPoint");

		// The integer Range excludes its maximum, giving indices 0 to Length-1.
		int randomNumber = Random.Range(0, spawnPoints.Length);
		if (Virtual.inNetwork == false)
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
		else PhotonNetwork.Instantiate (Player.name, spawnPoints [randomNumber].transform.position, spawnPoints [randomNumber].transform.rotation, 0);

		Virtual.Destroy (this.gameObject);

	}
}
