/*
 * After destroyTime seconds, destroys the object locally when offline. In a networked game, only
 * the owner destroys it, through PhotonNetwork.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class DestroyTime : MonoBehaviour {
	public float destroyTime = 5.0f;


	void Start() {
		Invoke ("DestroyAfter", destroyTime);
	}
	void DestroyAfter() {
		if (!Virtual.inNetwork) {
			Destroy(this.gameObject);
		}else if (GetComponent<PhotonView>().isMine) {
			PhotonNetwork.Destroy(this.gameObject);
		}
	}
}
