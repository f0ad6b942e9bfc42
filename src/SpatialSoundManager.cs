using System.Collections;
using UnityEngine;

/// <summary>
/// Drives its AudioSource's volume: a fade level (startVolume is the source's volume when it wakes)
/// times a falloff from 1 at the listener (the main camera) to 0 at maxDistance. With fadeOnAwake the
/// sound fades in from silence over fadeInTime when it starts, unless a fade was already asked for.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SpatialSoundManager : MonoBehaviour
{
    [HideInInspector] public float startVolume;
    public bool fadeOnAwake = true;
    [SerializeField] private float fadeInTime = 1f;
    [SerializeField] private float maxDistance = 20f;

    private AudioSource source;
    private float volume;
    private Coroutine fade;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        startVolume = source.volume;
        volume = startVolume;
    }

    void Start()
    {
        if (fadeOnAwake && fade == null)
        {
            volume = 0;
            FadeToVolume(startVolume, fadeInTime, false);
        }
    }

    void Update()
    {
        float falloff = 1;
        if (Camera.main != null)
        {
            float distance = Vector2.Distance(transform.position, Camera.main.transform.position);
            falloff = 1 - Mathf.Clamp(distance / maxDistance, 0, 1);
        }
        source.volume = volume * falloff;
    }

    /// <summary>
    /// Moves the fade level to targetVolume over duration seconds; stopWhenDone stops the source at
    /// the end.
    /// </summary>
    public void FadeToVolume(float targetVolume, float duration, bool stopWhenDone)
    {
        if (fade != null)
        {
            StopCoroutine(fade);
        }
        fade = StartCoroutine(IE_Fade(targetVolume, duration, stopWhenDone));
    }

    IEnumerator IE_Fade(float targetVolume, float duration, bool stopWhenDone)
    {
        float from = volume;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            volume = Mathf.Lerp(from, targetVolume, t / duration);
            yield return null;
        }
        volume = targetVolume;
        if (stopWhenDone)
        {
            source.Stop();
        }
    }
}
