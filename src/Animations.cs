/*
 * Serializable pair of animation clips: one for firing, one for reloading.
 */
using UnityEngine;

[System.Serializable]
public class Animations
{
	public AnimationClip Fire;
	public AnimationClip Reload;

}
