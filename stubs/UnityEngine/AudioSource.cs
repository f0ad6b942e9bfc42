// Stand-in for Unity's AudioSource (UnityEngine): plays nothing; isPlaying from Play() until its clip's length / |pitch| has passed in real (unscaled) time, unless looping.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool started;
        private float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return started && clip != null && (loop || Time.unscaledTime - startTime < clip.length / Mathf.Abs(pitch)); }
        }

        public void Play()
        {
            started = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            started = false;
        }
    }
}
