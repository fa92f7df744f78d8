/*
 * Runs a grenade blast when the grenade hits something not on layer 6. Only the owning client, or
 * any offline game, spawns the explosion effect locally and damages every collider in Layers
 * within Radius. Each collider is then passed to one damage path, and the grenade is removed.
 */
using UnityEngine;

public class GrenadeExploser : MonoBehaviour {

	public GameObject Explosion;

	public float Radius = 7;

	public float DMG = 50f;

	bool explosied;

	public PhotonView View;

	private bool inNetwork;

	private Transform tr;

	public LayerMask Layers;

	public string WeaponName;

	// Use this for initialization
	void Start () {
		inNetwork = Virtual.inNetwork;

		tr = transform;
	}

	void OnCollisionEnter(Collision col) {
		if (col.gameObject.layer != 6) {
			// Remote copies skip the blast, so each blast deals its damage once.
			if (View.isMine || !inNetwork) {
				Virtual.Instantiate (Explosion, tr.position, Quaternion.identity, Where.Local);

				Collider[] cols = Physics.OverlapSphere (tr.position, Radius, Layers);

				MainHealth H = null;
				DamageRegion region = null;
				ToAI AI = null;

				foreach (Collider col2 in cols) {
					H = col2.GetComponent<MainHealth>();
					region = col2.GetComponent<DamageRegion>();
					AI = col2.GetComponent<ToAI>();

					// A collider takes damage through the first component found, in this order:
					// MainHealth, then DamageRegion, then ToAI. Only one of them is used.
					if(H) {
						if(!inNetwork) {
							H.ApplyDamage(DMG, false);
						}
						else {
							// Online, the damage goes to every client. The grenade owner and
							// WeaponName go with it so the receiver can credit the hit.
							H.View.RPC("MPApplyDamage", PhotonTargets.All, DMG, false, View.owner, WeaponName);
						}
					}
					else if(region) {
						region.ApplyDamage(DMG);
					}
					else if(AI) {
						AI.ApplyDamage(DMG);
					}
				}

				Virtual.Destroy (gameObject);
			}
		}
	}

	void OnDrawGizmos () {
		Gizmos.DrawWireSphere(transform.position, Radius);
	}
}
