using UnityEngine;

/// <summary>
/// Carries whether its AudioSource plays, and its pitch and volume, from the owner to remote
/// copies. Registers with the nearest parent PhotonView, as NetworkLight does.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class NetworkAudioSource : Photon.PunBehaviour
{
    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        PhotonView view = GetComponentInParent<PhotonView>();
        if (view)
        {
            view.ObservedComponents.Add(this);
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(source.isPlaying);
            stream.SendNext(source.pitch);
            stream.SendNext(source.volume);
        }
        else
        {
            bool isPlaying = (bool)stream.ReceiveNext();
            source.pitch = (float)stream.ReceiveNext();
            source.volume = (float)stream.ReceiveNext();
            if (isPlaying && !source.isPlaying)
                source.Play();
            else if (!isPlaying && source.isPlaying)
                source.Stop();
        }
    }
}
