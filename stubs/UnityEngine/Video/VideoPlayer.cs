// Stand-in for Unity's VideoPlayer (UnityEngine.Video): shows nothing; isPlaying from Play() until Stop().
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Prepare()
        {
        }
    }
}
