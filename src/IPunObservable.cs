/*
 * Contract for a component that is called with a PhotonStream and its PhotonMessageInfo.
 */
using UnityEngine;

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
