using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Name-keyed sound bank: every entry of sounds gets its own AudioSource on this object in Awake,
/// so effects and music layers are played, faded and stopped by name. An unknown name is logged
/// and ignored.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [System.Serializable]
    public class Sound
    {
        public string name;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [HideInInspector] public AudioSource source;

        public Sound()
        {
        }
    }

    public Sound[] sounds = new Sound[0];

    /// <summary>
    /// The running fade of each sound, so a new fade replaces the old one.
    /// </summary>
    Dictionary<string, Coroutine> fades = new Dictionary<string, Coroutine>();

    private void Awake()
    {
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    Sound Find(string name)
    {
        foreach (Sound s in sounds)
        {
            if (s.name == name)
                return s;
        }
        Debug.Log("AudioManager: no sound named " + name);
        return null;
    }

    public AudioSource getSound(string name)
    {
        Sound s = Find(name);
        return s == null ? null : s.source;
    }

    public void Play(string name)
    {
        Play(name, 1f, 1f);
    }

    public void Play(string name, float pitch)
    {
        Play(name, pitch, 1f);
    }

    /// <summary>
    /// pitch and volume scale the sound's own values, for variation between plays.
    /// </summary>
    public void Play(string name, float pitch, float volume)
    {
        Sound s = Find(name);
        if (s == null)
            return;
        s.source.pitch = s.pitch * pitch;
        s.source.volume = s.volume * volume;
        s.source.Play();
    }

    /// <summary>
    /// Plays from the start at the sound's own pitch and volume; it plays until it ends, is
    /// stopped by a fade, or loops on.
    /// </summary>
    public void PlayToStop(string name)
    {
        Sound s = Find(name);
        if (s == null)
            return;
        s.source.pitch = s.pitch;
        s.source.volume = s.volume;
        s.source.Play();
    }

    public bool IsPlaying(string name)
    {
        AudioSource source = getSound(name);
        return source != null && source.isPlaying;
    }

    public void SetVolume(string name, float volume)
    {
        AudioSource source = getSound(name);
        if (source != null)
            source.volume = volume;
    }

    /// <summary>
    /// Fades to targetVolume over duration seconds of unscaled time (0 sets it at once); with
    /// stopAtEnd the sound stops when the fade ends.
    /// </summary>
    public void FadeToVolume(string name, float targetVolume, float duration, bool stopAtEnd = false)
    {
        AudioSource source = getSound(name);
        if (source == null)
            return;
        Coroutine running;
        if (fades.TryGetValue(name, out running) && running != null)
            StopCoroutine(running);
        fades[name] = StartCoroutine(IE_FadeToVolume(source, targetVolume, duration, stopAtEnd));
    }

    IEnumerator IE_FadeToVolume(AudioSource source, float targetVolume, float duration, bool stopAtEnd)
    {
        float startVolume = source.volume;
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            source.volume = Mathf.Lerp(startVolume, targetVolume, t / duration);
            yield return null;
        }
        source.volume = targetVolume;
        if (stopAtEnd)
            source.Stop();
    }
}
