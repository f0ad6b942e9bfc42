using UnityEngine;

/// <summary>
/// Plays the AudioSources on its object and its children one after the other (a door's start, run
/// and stop sounds): Play starts the first, each next one starts when the one before has finished;
/// Stop stops them all.
/// </summary>
public class AudioSourceQueue : MonoBehaviour
{
    private AudioSource[] sources;
    private int current;
    private bool playing;

    void Awake()
    {
        sources = GetComponentsInChildren<AudioSource>();
    }

    void Update()
    {
        if (playing && !sources[current].isPlaying)
        {
            current++;
            playing = current < sources.Length;
            if (playing)
            {
                sources[current].Play();
            }
        }
    }

    public void Play()
    {
        Stop();
        current = 0;
        playing = sources.Length > 0;
        if (playing)
        {
            sources[0].Play();
        }
    }

    public void Stop()
    {
        playing = false;
        foreach (AudioSource source in sources)
        {
            source.Stop();
        }
    }
}
