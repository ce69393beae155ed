/*
 * Streams the object's Euler angles from the owner and applies them directly on receivers, with no
 * smoothing.
 */
using UnityEngine;

public class NetworkSun : NetworkObject
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting) // send data
        {
            stream.SendNext(transform.eulerAngles);
        }
        else // receive data
        {
            transform.eulerAngles = (Vector3)stream.ReceiveNext();
        }
    }
}
