// Stand-in for Unity's BoxCollider2D (UnityEngine): a box of a given size around the collider's offset.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D WorldShape()
        {
            Vector2 half = size * 0.5f;
            return BoxAround(new Vector2[]
            {
                offset + new Vector2(-half.x, -half.y), offset + new Vector2(half.x, -half.y),
                offset + new Vector2(-half.x, half.y), offset + new Vector2(half.x, half.y)
            });
        }
    }
}
