// Stand-in for Unity's Sprite (UnityEngine): a named image asset; public constructors let hosts and tests make placeholders.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }
    }
}
