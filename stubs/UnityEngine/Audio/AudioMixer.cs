// Stand-in for Unity's AudioMixer (UnityEngine.Audio): holds its update mode and the snapshot last transitioned to; mixes nothing.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixerUpdateMode updateMode { get; set; }

        // Not a Unity member: the snapshot whose TransitionTo was called last, for hosts and tests to read.
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
    }
}
