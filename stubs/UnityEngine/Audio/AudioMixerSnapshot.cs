// Stand-in for Unity's AudioMixerSnapshot (UnityEngine.Audio): a snapshot of a mixer; TransitionTo records itself on the mixer.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(AudioMixer audioMixer)
        {
            this.audioMixer = audioMixer;
        }

        public AudioMixer audioMixer { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
        }
    }
}
