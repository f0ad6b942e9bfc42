// Stand-in for Unity's SpriteRenderer (UnityEngine): holds the sprite, color, flip and size that scripts set.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
}
