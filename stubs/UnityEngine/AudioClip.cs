// Stand-in for Unity's AudioClip (UnityEngine): a named sound of a given length; the public constructor is for hosts and tests.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float lengthSeconds)
        {
            this.name = name;
            length = lengthSeconds;
        }

        public float length { get; private set; }
    }
}
