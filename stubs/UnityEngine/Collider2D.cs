// Stand-in for Unity's Collider2D (UnityEngine): a 2D shape on an object, its world bounds, trigger or solid.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Bounds bounds
        {
            get
            {
                Shape2D shape = WorldShape();
                Vector2 center = (shape.min + shape.max) * 0.5f;
                Vector2 size = shape.max - shape.min;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        // The Rigidbody2D on this object or the nearest parent that has one, as Unity attaches it.
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The shape in world space: a circle, or an axis-aligned box (rotation only widens the box).
        internal virtual Shape2D WorldShape()
        {
            Vector2 p = transform.TransformPoint(offset);
            return Shape2D.Box(p, p);
        }

        // Axis-aligned box around local points, placed by the transform (position, rotation, scale).
        internal Shape2D BoxAround(Vector2[] localPoints)
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 local in localPoints)
            {
                Vector2 p = transform.TransformPoint(local);
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
            if (localPoints.Length == 0)
            {
                min = max = transform.position;
            }
            return Shape2D.Box(min, max);
        }
    }
}
