/*
 * Starts a mission: it shows and animates a helicopter and starts a 60-second ready timer. Then,
 * every 30 seconds, it spawns a soldier locally at each listed point in turn.
 */
using UnityEngine;

public class HelicopterBack : MonoBehaviour
{
	public GameObject Helicopter;
	public Animator HelicopterAnim;
	public GameObject Soldier;
	public Transform[] Soldiers;
	int nextSpawnPoint = 0;

	void Start () 
	{
		Helicopter.SetActive(false);
	}

	void ActivateMission()
	{
		Virtual.Weapons.ReadyTimer(60);
		Helicopter.SetActive(true);
		HelicopterAnim.SetTrigger("Play");
		SpawnSoldiers();
	}

	void SpawnSoldiers()
	{
		Virtual.Instantiate(Soldier, Soldiers[nextSpawnPoint].position, Soldiers[nextSpawnPoint].rotation, Where.Local);
		// Wraps the index, so with 3 points the order is 0, 1, 2, 0.
		nextSpawnPoint = (nextSpawnPoint + 1) % Soldiers.Length;

		Invoke("SpawnSoldiers", 30);
	}
}
