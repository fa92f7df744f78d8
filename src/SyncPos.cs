/*
 * Keeps a networked object's transform in step across Photon clients. On the owner with Work set
 * to Server, Start begins UpdatePosition, which sends rotation and position to the others every
 * 0.07 s. Sync stores the received values, and Update moves copies owned by others toward them.
 * Outside a network the component removes itself.
 */
using UnityEngine;

public enum SyncType
{ Position, Rotation, Both }
public enum SyncRange
{ Lerp,Slerp,Set }
public enum SyncWorkType
{ Server, Client }
[RequireComponent(typeof(PhotonView))]
public class SyncPos : MonoBehaviour {
    public SyncType Type = SyncType.Position;
    public SyncRange Range = SyncRange.Lerp;
    public SyncWorkType Work = SyncWorkType.Server;
    PhotonView View;
    Quaternion rot;
    Vector3 pos;
    Transform tr;
    bool isMine;
    public Rigidbody rg;
    bool InNetwork;
    public WheelCollider[] Wheels;

	// Use this for initialization
	void Start () {
        if (!tr)
        {
            tr = transform;
        }
        pos = tr.position;
        rot = tr.rotation;
        InNetwork = Virtual.InNetwork();
        if (InNetwork)
        {
            View = GetComponent<PhotonView>();
            isMine = View.isMine;
            if (isMine)
            {
                if (Work == SyncWorkType.Server)
                {
                    UpdatePosition();
                }
            }
        }
        else
        {
            Destroy(this);
        }
	}
    /// <summary>
    /// Invoke reschedules this on each call, so it runs about 14 times a second until the object or
    /// component is gone.
    /// </summary>
    void UpdatePosition()
    {
        View.RPC("Sync", PhotonTargets.Others, tr.rotation, tr.position);
        Invoke("UpdatePosition", 0.07f);
    }
	void Update () {
        if (InNetwork)
        {
            if (!tr)
            {
                tr = transform;
            }
            // Copies owned by others stop simulating physics so gravity and collisions do not
            // fight the received pose.
            if (rg && !isMine)
            {
                rg.isKinematic = true;
                rg.useGravity = false;
            }
            if (!isMine)
            {
                // Rotation snaps to the last received value whatever Range is.
                if (Type != SyncType.Position)
                {
                    tr.rotation = rot;
                }
                if (Type != SyncType.Rotation)
                {
                    if (Range == SyncRange.Slerp)
                    {
                        tr.position = Vector3.Slerp(tr.position, pos, Time.deltaTime * 15);
                    }
                    else if (Range == SyncRange.Lerp)
                    {
                        // Lerp moves deltaTime*15 of the remaining gap each frame: at 60 fps that
                        // is 0.25, so a 4-unit gap closes by 1 unit.
                        tr.position = Vector3.Lerp(tr.position, pos, Time.deltaTime * 15f);
                    }
                    else
                    {
                        tr.position = pos;
                    }
                }
            }
        }
        else
        {
            Destroy(this);
        }
	}
    [PunRPC]
    private void Sync(Quaternion rot, Vector3 pos)
    {
        this.rot = rot;
        this.pos = pos;
    }
}
