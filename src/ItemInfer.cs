/*
 * Holds an item's name and ammo count, which RPCs set and decrease.
 */
using UnityEngine;

public class ItemInfer : MonoBehaviour 
{
	public string Name;
	public int Ammo;

	[PunRPC]
	public void SetInfo(int ammo, string name)
	{
		Ammo = ammo;
		Name = name;
	}

	[PunRPC]
	public void MinusAmmo(int ammo)
	{
		Ammo -= ammo;
	}
}
