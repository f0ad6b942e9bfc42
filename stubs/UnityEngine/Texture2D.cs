// Stand-in for Unity's Texture2D (UnityEngine): an image asset (used for cursors), a placeholder.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
    }
}
