// Stand-in for Unity's CircleCollider2D (UnityEngine): a circle of a given radius around the collider's offset.
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        // As Unity: the radius scales with the larger of the object's x and y scales.
        internal override Shape2D WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return Shape2D.Circle(transform.TransformPoint(offset), r);
        }
    }
}
