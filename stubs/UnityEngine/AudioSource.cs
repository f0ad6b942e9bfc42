// Stand-in for Unity's AudioSource (UnityEngine): plays nothing; isPlaying from Play() until its clip's length has passed in scaled time, unless looping.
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
            get { return started && clip != null && (loop || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            started = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            started = false;
        }
    }
}
