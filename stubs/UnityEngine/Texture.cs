// Stand-in for Unity's Texture (UnityEngine): the base of the texture assets.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
