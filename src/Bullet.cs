/*
 * Simulates a bullet hit by predicting when it will strike, rather than through collision events.
 * After one fixed step, a 300-unit raycast along the spawn direction finds the target, and Dead is
 * scheduled for when the rigidbody would reach it. Dead damages the first matching component,
 * picks a hit effect from HitBase and spawns it at the hit point along the surface normal. It then
 * destroys the bullet. In a networked game only the owning view runs this.
 */
using UnityEngine;
using System.Collections;
using System;

public class Bullet : MonoBehaviour {
	public BulletHit[] HitBase;
	RaycastHit hit;
	/// <summary>
	/// Captured once in Start, so later rotation does not change the ray.
	/// </summary>
	Vector3 forward;
	public GameObject Default;
	bool dead;
	public bool Playered;
	public PhotonView View;
	public string WeaponName;
	public bool BySoldier;
	public LayerMask Layers;
	bool WasHited;
	public Rigidbody rg;
	Transform tr;
	GameObject spawnobject;
	public float DMG = 20;
	MainHealth health;
	MeshRenderer render;
	ToAI toai;

	DamageRegion dr;

	void Start () {
		tr = transform;
		forward = tr.forward;
		if (Virtual.inNetwork) {
			enabled = View.isMine;
		}
		if (enabled) StartCoroutine(OneUpdate());
	}

	IEnumerator OneUpdate () {
		yield return new WaitForFixedUpdate();
		if (Physics.Raycast (tr.position, forward, out hit, 300, Layers)) {
			// Example: a hit 30 units away at speed 150 gives 0.2 s. On a miss, Dead is never
			// scheduled.
			float hitTime = hit.distance / rg.velocity.magnitude;
			health = hit.collider.GetComponent<MainHealth> ();
			render = hit.collider.GetComponent<MeshRenderer> ();
			toai = hit.collider.GetComponent<ToAI> ();
			spawnobject = Default;
			dr = hit.collider.GetComponent<DamageRegion> ();
			Invoke ("Dead", hitTime);
		}
		}


	void Dead () {
		// Only the first match applies, in this order: DamageRegion, MainHealth, MeshRenderer,
		// ToAI.
		if (dr) {
			WasHited = true;
			dr.ApplyDamage(DMG);
		}else if (health) {
			WasHited = true;
			spawnobject = GetObjectByName ("Blood");
			if (!BySoldier) {
				if (!Virtual.inNetwork) {
					health.ApplyDamage(DMG, false);
				}else{
					// Damage is sent scaled by 1.001, so 20 becomes 20.02, together with the owner
					// and weapon name.
					health.View.RPC ("MPApplyDamage", PhotonTargets.All, DMG*1.001f, false, View.owner, WeaponName);
				}
			}else if (!Virtual.inNetwork) {
				health.ApplyDamage(DMG, false);
			}else{
				health.View.RPC ("ApplyDamage", PhotonTargets.All, DMG*1.001f, false);
			}
		}else if (render) {
			spawnobject = GetObjectByTextureName (render.sharedMaterial.mainTexture);
		}else if (toai) {
			WasHited = true;
			spawnobject = GetObjectByName ("Blood");
			toai.ApplyDamage (DMG);
		}
		// WasHited is set only for damage hits, so a surface hit never reports a hit.
		if (Playered && Virtual.Weapons != null && WasHited) {
			if (!Virtual.inNetwork || View.isMine) {
				Virtual.Weapons.WasHited ();
			}
		}
		Virtual.Instantiate (spawnobject, hit.point, Quaternion.FromToRotation (Vector3.up, hit.normal),Where.Local);
		Virtual.Destroy (gameObject);
	}

	GameObject GetObjectByName (string name) {
		// The first entry with a matching Name wins, and one of its Spawn objects is chosen at
		// random.
		foreach (var b in HitBase) {
			if (b.Name == name) {
				return b.Spawn [UnityEngine.Random.Range (0, b.Spawn.Length)];
			}
		}
		return Default;
	}

	/// <summary>
	/// Textures are matched by name, not by reference. A null texture or no match returns Default.
	/// </summary>
	GameObject GetObjectByTextureName (Texture texture) {
		if (texture != null) {
		string textureName = texture.name;
		foreach (var b in HitBase) {
			foreach (var tex in b.HitTextures) {
				if (tex.name == textureName) {
					return b.Spawn[UnityEngine.Random.Range(0, b.Spawn.Length)];
				}
			}
		}}
		return Default;
	}
}

[Serializable]
public class BulletHit {
	public string Name;
	public Texture2D[] HitTextures;
	public GameObject[] Spawn;
}
