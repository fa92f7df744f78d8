/*
 * Keeps its object at the player's position each frame, picking up the player once it exists.
 */
using UnityEngine;

public class WetherPosier : MonoBehaviour
{
	Transform tr;
	Transform Player;

	void Start () 
	{
		tr = transform;
	}

	void Update () 
	{
		if (Player != null)
		{
			tr.position = Player.position;
		}
		else if (Virtual.Player)
		{
			Player = Virtual.Player.transform;
		}
	}
}
