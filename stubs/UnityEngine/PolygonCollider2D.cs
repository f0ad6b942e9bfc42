// Stand-in for Unity's PolygonCollider2D (UnityEngine): a polygon of local points, seen as the box around them.
namespace UnityEngine
{
    public sealed class PolygonCollider2D : Collider2D
    {
        // Without a sprite to trace, a unit square.
        public Vector2[] points { get; set; } = new Vector2[]
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        internal override Shape2D WorldShape()
        {
            Vector2[] local = new Vector2[points.Length];
            for (int i = 0; i < local.Length; i++)
            {
                local[i] = points[i] + offset;
            }
            return BoxAround(local);
        }
    }
}
