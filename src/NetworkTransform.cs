/*
 * Streams position and rotation from the owner and applies them directly on receivers. Rotation
 * travels as Euler angles and is rebuilt with Quaternion.Euler.
 */
using UnityEngine;

public class NetworkTransform : NetworkObject
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting) // send data
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation.eulerAngles);

        }
        else // receive data
        {
            transform.position = (Vector3)stream.ReceiveNext();
            transform.rotation = Quaternion.Euler((Vector3)stream.ReceiveNext());
        }
    }
}
