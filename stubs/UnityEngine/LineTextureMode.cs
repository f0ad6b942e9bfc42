// Stand-in for Unity's LineTextureMode (UnityEngine): how a line's texture is laid out.
namespace UnityEngine
{
    public enum LineTextureMode
    {
        Stretch = 0,
        Tile = 1
    }
}
