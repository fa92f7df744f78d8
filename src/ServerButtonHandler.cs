/*
 * Holds a host-list index and passes it to the NetworkManager registered in Virtual when
 * JoinServer is called.
 */
using UnityEngine;

public class ServerButtonHandler : MonoBehaviour {
    public int ServerVersion;
    public int serverNumber = -1;
    NetworkManager nm;

	// Use this for initialization
	void Start () {
        nm = Virtual.NetworkManager;
	}
	public void JoinServer()
    {
        nm.JoinServer(serverNumber);
    }
}
