/*
 * Passes damage from a hit collider to its Soldier_Main. Offline it calls ApplyDamage directly,
 * with the flamethrower flag set for burning hits. Online it sends an ApplyDamage RPC to all
 * clients instead.
 */
using UnityEngine;

public class ToAI : MonoBehaviour {

	public Soldier_Main AI;

	private bool InNetwork;

	public void ApplyDamage(float dmg) {
		if (!InNetwork) {
			AI.ApplyDamage (dmg, false);
		}
		else {
			AI.View.RPC("ApplyDamage", PhotonTargets.All, false);
		}
	}

	public void FlamethrowerDMG(float dmg) {
		if (!InNetwork) {
			AI.ApplyDamage(dmg, true);
		}
		else {
			AI.View.RPC ("ApplyDamage", PhotonTargets.All, true);
		}
	}
}
