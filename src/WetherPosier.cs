using UnityEngine;

public class WetherPosier : MonoBehaviour
{
	Transform tr;
	Transform Player;
	Vector3 pos;

	void Start () 
	{
		tr = transform;
	}

	void Update () 
	{
		if (Player != null)
		{
			pos = Player.position;
			tr.position = pos;
		}
		else if (Virtual.Player)
		{
			Player = Virtual.Player.transform;
		}
	}
}
