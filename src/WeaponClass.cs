/*
 * Serializable weapon data: names, sprites, flags, type, first- and third-person roots, a spawn
 * prefab, and four ammo counts with defaults.
 */
using UnityEngine;
using System;

using UnityEngine.Rendering;

[Serializable]
public class WeaponClass {
	public string Name;
	public string AmmoName;
	public Sprite Texture,
	Texture2D,
	AmmoTexture2D;

	public bool NeedAmmoShow,
	NeedReloading;
	public WeaponType Type;
	
	public GameObject AllFirst;
	public GameObject AllThird;
	public GameObject SpawnPrefab;
	
	public int MaxAmmo = 30, AmmoHas = 120, AmmoIn = 30, MaxHasAmmo = 120;
}
