// Stand-in for Unity's Texture2D (UnityEngine): an image asset (used for cursors); holds only its size.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
