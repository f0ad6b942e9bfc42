// Stand-in for Unity's Texture (UnityEngine): the base of the texture assets, with their size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
