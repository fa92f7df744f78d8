/*
 * Turns the assigned sun shafts image effect off while this trigger touches a collider tagged
 * TagThatDisables, and back on when it leaves.
 */
using UnityEngine;

public class DisableEffectUnderWater : MonoBehaviour {
	public UnityStandardAssets.ImageEffects.SunShafts _SunShaftsEffect;

	public string TagThatDisables = "Water";

	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == TagThatDisables){
			_SunShaftsEffect.enabled = false;
		}
	}

	void OnTriggerExit(Collider other){
		if(other.gameObject.tag == TagThatDisables){
			_SunShaftsEffect.enabled = true;
		}
	}

}
