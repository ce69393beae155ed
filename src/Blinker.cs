/*
 * Blinks a renderer between two materials and pulses a light in step while a looping siren plays.
 * Play and Stop set the private enable flag that Update checks, and Stop also resets the material
 * to blinkOff and the light intensity to zero. OnEnable, OnDisable, OnOff and SetActive each act
 * through these two, and whichever of Play or Stop runs first adds the AudioSource.
 */
using UnityEngine; 

public class Blinker : MonoBehaviour
{
    public Material blinkOn;
    public Material blinkOff;
    public Light light;
    public AudioClip sirenClip;
    public float interval;
    public float lightIntensity;

    private bool enable;
    private float time;
    private bool blink;
    private Renderer rend;

    private AudioSource audioSource;
    void Awake()
    {
        rend = GetComponent<Renderer>();
        // The countdown starts at a full interval, so the first toggle after Awake comes one
        // interval later rather than on the first frame.
        time = interval;
        light.enabled = false;
    }
    void OnEnable()
    {
        if (light)
            light.enabled = true;
        Play();
    }
    void OnDisable()
    {
        if (light)
            light.enabled = false;
        Stop();
    }

    void Update()
    {
        if (!enable)
            return;
        time -= Time.deltaTime;
        // Example: with interval 0.5 the state flips every 0.5 s, so one on/off cycle takes 1 s;
        // any overshoot below zero is dropped because time is reset rather than added to.
        if(time <= 0)
        {
            time = interval;
            blink = !blink;
            rend.material = blink ? blinkOn : blinkOff;
            light.intensity = blink ? lightIntensity : 0;
        }
    }
    public void OnOff()
    {
        enable = !enable;
        if (enable)
            Play();
        else
            Stop();
    }
    /// <summary>
    /// Sets the component's enabled flag and plays or stops the siren to match it.
    /// </summary>
    public void SetActive(bool enabled)
    {
        this.enabled = enabled;
        if (enabled)
            Play();
        else
            Stop();
    }

    void Play()
    {
        if (!audioSource)
            audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = sirenClip;
        audioSource.loop = true;
        audioSource.Play();
        enable = true;
    }
    public void Stop()
    {
        if (!audioSource)
            audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.Stop();
        enable = false;
        rend.material = blinkOff;
        light.intensity = 0;
    }
}
