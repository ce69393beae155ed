/*
 * Plays an open or close clip from a 3D AudioSource each time the sibling car part's onInteract
 * fires. Because onInteract is invoked after StartInteraction has flipped IsOpened, the clip
 * matches the state the part is moving toward. The listener is added on enable and removed on
 * disable.
 */
using UnityEngine;

[RequireComponent(typeof(InteractiveCarPart))]
public class InteractiveSound : MonoBehaviour {

    public AudioClip open;
    public AudioClip close;

    AudioSource source;
    InteractiveCarPart interactive;

    [Space]
    public AudioConfig audioConfig = new AudioConfig();
    [System.Serializable]
    public class AudioConfig
    { 
      [Range(0, 5)]
      public float minDistance;
      [Range(5, 100)]
      public float maxDistance = 50;
      [Range(0, 1)]
      [Space]
      public float volume = 1f;
    }

    void OnEnable()
    {
        interactive = GetComponent<InteractiveCarPart>();

        // The AudioSource is added on the first enable and reused after.
        if (!source)
            CreateAudioSource();
        
        interactive.onInteract.AddListener(OnInteraction);
    }
    void OnDisable()
    {
        interactive.onInteract.RemoveListener(OnInteraction);
    }
    void OnInteraction()
    {
        source.PlayOneShot(interactive.IsOpened ? open : close);
    }


    void CreateAudioSource()
    {
        source = gameObject.AddComponent<AudioSource>();
        source.minDistance = audioConfig.minDistance;
        source.maxDistance = audioConfig.maxDistance;
        source.volume = audioConfig.volume;
        source.loop = false;
        source.playOnAwake = false;
        source.panStereo = 0.5f;
        // A full spatial blend with linear rolloff makes the volume fall to silence at
        // maxDistance.
        source.spatialBlend = 1f;
        source.rolloffMode = AudioRolloffMode.Linear;
    }
}
