/*
 * Gives another client's networked object the red texture on its renderer.
 */
using UnityEngine;

public class EnemyShower : MonoBehaviour
{
	public Renderer render;
	public Texture Green;
	public Texture Red;
	public PhotonView View;

	void Start () 
	{
		if (!View.isMine && Virtual.inNetwork)
		{
			render.material.mainTexture = Red;
		}
	}
}
