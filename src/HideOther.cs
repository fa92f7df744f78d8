/*
 * Deactivates its object at start when the network state matches and either ownership matches or
 * play is offline.
 */
using UnityEngine;

public class HideOther : MonoBehaviour 
{
	public bool NetworkState;
	public bool MineState;
	public PhotonView View;

	void Start () 
	{
		if (Virtual.inNetwork == NetworkState)
		{
			if (View.isMine == MineState || !Virtual.inNetwork)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
