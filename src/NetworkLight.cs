/*
 * Mirrors whether a car light's target object is active from the owner's client to remote copies.
 * It adds itself to the nearest PhotonView found by GetComponentInParent so that PUN streams it.
 */
using UnityEngine;

[RequireComponent(typeof(RCC_Light))]
public class NetworkLight : Photon.PunBehaviour
{
    RCC_Light light;

    void Awake()
    {
        light = GetComponent<RCC_Light>();
        PhotonView view = GetComponentInParent<PhotonView>();
        if(view)
        {
            // Without a PhotonView above it, the light is never streamed.
            view.ObservedComponents.Add(this);
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.isWriting)
        {
            stream.SendNext(light.targetGameObject.activeSelf);
        }
        else
        {
            bool isOn = (bool)stream.ReceiveNext();
            // An off state is always applied. An on state is applied only when the object is
            // currently inactive, so a light already on is not set again.
            if(!isOn || !light.targetGameObject.activeSelf)
                light.targetGameObject.SetActive(isOn);
        }
    }
}
