/*
 * Decides on Photon instantiation whether a child object stays active, according to whether the
 * instantiating player is local and the chosen type.
 */
using UnityEngine;

public class NetworkObject : MonoBehaviour 
{
    public enum ObjectType
    {
        OnlyLocal,
        OnlyNetwork,
        Both
    }

    /// <summary>
    /// Both keeps the object active everywhere. OnlyLocal keeps it on the owner's client.
    /// OnlyNetwork keeps it on other clients.
    /// </summary>
    public ObjectType type = ObjectType.Both;

    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        switch(type)
        {
            case ObjectType.Both:
                gameObject.SetActive(true);
                break;
            case ObjectType.OnlyLocal:
                gameObject.SetActive(info.sender.isLocal);
                break;
            case ObjectType.OnlyNetwork:
                gameObject.SetActive(!info.sender.isLocal);
                break;
        }
    }
}
