// Stand-in for Unity's Physics2D (UnityEngine): casts and overlaps answered geometrically, and the fixed step that moves bodies and sends trigger/collision messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Physics2D
    {
        internal static Vector2 gravity = new Vector2(0f, -9.81f);

        public static bool queriesHitTriggers { get; set; } = true;

        // Collider pairs that touched at the last step.
        private static HashSet<ContactPair> touching = new HashSet<ContactPair>();

        /// <summary>
        /// The default mask ~0 takes in every layer, Ignore Raycast too, and so do the other casts
        /// and overlaps here; Unity's default, DefaultRaycastLayers, leaves that layer out.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return First(Cast(origin, direction, distance, layerMask, 0f, Vector2.zero));
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return Cast(origin, direction, distance, layerMask, 0f, Vector2.zero).ToArray();
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return Fill(Cast(origin, direction, distance, layerMask, 0f, Vector2.zero), results);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return First(Cast(origin, direction, distance, layerMask, radius, Vector2.zero));
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return Cast(origin, direction, distance, layerMask, radius, Vector2.zero).ToArray();
        }

        // The box turned by angle is seen as the axis-aligned box around it.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return First(Cast(origin, direction, distance, layerMask, 0f, TurnedHalfSize(size, angle)));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = ~0)
        {
            List<Collider2D> found = Overlap(Shape2D.Circle(point, radius), layerMask);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0)
        {
            return Overlap(Shape2D.Circle(point, radius), layerMask).ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = ~0)
        {
            return Fill(Overlap(Shape2D.Circle(point, radius), layerMask), results);
        }

        /// <summary>
        /// The turned box is widened to the axis-aligned box around it. At angles that are not
        /// multiples of 90 it can report colliders near its corners that Unity's turned box would
        /// miss.
        /// </summary>
        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = ~0)
        {
            Vector2 half = TurnedHalfSize(size, angle);
            return Fill(Overlap(Shape2D.Box(point - half, point + half), layerMask), results);
        }

        // One fixed step: move every body, then send Enter/Stay/Exit for the pairs that touch, touched, or stopped.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Step(dt);
            }

            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled)
                {
                    colliders.Add(collider);
                }
            }
            Shape2D[] shapes = new Shape2D[colliders.Count];
            Rigidbody2D[] bodies = new Rigidbody2D[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                shapes[i] = colliders[i].WorldShape();
                bodies[i] = colliders[i].attachedRigidbody;
            }

            HashSet<ContactPair> now = new HashSet<ContactPair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Unity needs a Rigidbody2D on at least one side, and colliders of one body never meet.
                    if ((bodies[i] == null && bodies[j] == null) || ReferenceEquals(bodies[i], bodies[j]))
                    {
                        continue;
                    }
                    // Body types and the layer collision matrix are not checked. Kinematic pairs,
                    // kinematic against static, and layers that Unity is set to ignore against
                    // each other still get messages here.
                    if (!Shape2D.Overlaps(shapes[i], shapes[j]))
                    {
                        continue;
                    }
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    ContactPair pair = new ContactPair(a, b, a.isTrigger || b.isTrigger);
                    now.Add(pair);
                    string phase = touching.Contains(pair) ? "Stay" : "Enter";
                    Vector2 point;
                    Vector2 normal;
                    Shape2D.Contact(shapes[i], shapes[j], out point, out normal);
                    Deliver(a, b, pair.trigger, phase, new ContactPoint2D(point, normal));
                    // Each side gets a single contact point, while Unity can report two for one 2D
                    // contact, such as a box resting flat on a box.
                    Deliver(b, a, pair.trigger, phase, new ContactPoint2D(point, Vector2.zero - normal));
                }
            }

            // Pairs that stopped touching; if one side was destroyed the pair is just dropped.
            foreach (ContactPair pair in touching)
            {
                if (!now.Contains(pair) && pair.a != null && pair.b != null)
                {
                    Deliver(pair.a, pair.b, pair.trigger, "Exit", null);
                    Deliver(pair.b, pair.a, pair.trigger, "Exit", null);
                }
            }
            touching = now;
        }

        // Sends the message to the receiver's object and, if it is elsewhere, to its Rigidbody2D's object, as Unity does.
        private static void Deliver(Collider2D receiver, Collider2D other, bool trigger, string phase, ContactPoint2D? contact)
        {
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object arg = other;
            if (!trigger)
            {
                arg = new Collision2D(other, contact.HasValue ? new ContactPoint2D[] { contact.Value } : new ContactPoint2D[0]);
            }
            GameObject target = receiver.gameObject;
            target.SendMessageInternal(method, arg);
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != target)
            {
                body.gameObject.SendMessageInternal(method, arg);
            }
        }

        // The colliders a query sees: enabled, on an active object in the mask, triggers only if queriesHitTriggers.
        private static List<Collider2D> Queried(int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled && ((1 << collider.gameObject.layer) & layerMask) != 0 && (queriesHitTriggers || !collider.isTrigger))
                {
                    result.Add(collider);
                }
            }
            return result;
        }

        private static List<Collider2D> Overlap(Shape2D shape, int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D collider in Queried(layerMask))
            {
                if (Shape2D.Overlaps(shape, collider.WorldShape()))
                {
                    result.Add(collider);
                }
            }
            return result;
        }

        // A ray, or a circle (radius) or box (halfSize) swept along it: the targets are grown by the swept shape
        // and hit by the ray. Hits sorted by distance; a start inside a target hits it at distance 0.
        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, float radius, Vector2 halfSize)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude == 0f)
            {
                return hits;
            }
            Vector2 dir = direction.normalized;
            bool round = halfSize == Vector2.zero;
            Vector2 grow = round ? new Vector2(radius, radius) : halfSize;
            foreach (Collider2D collider in Queried(layerMask))
            {
                // Growing a box target, or any target under a box cast, gives square corners. A
                // cast passing close to a corner can then hit here where Unity's exact shapes
                // would let it pass.
                Shape2D target = collider.WorldShape().Grown(grow, round);
                float t;
                Vector2 normal;
                if (target.RayHit(origin, dir, distance, out t, out normal))
                {
                    Vector2 centre = origin + dir * t;
                    Vector2 point = centre - new Vector2(normal.x * grow.x, normal.y * grow.y);
                    hits.Add(new RaycastHit2D(collider, point, normal, t));
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        private static Vector2 TurnedHalfSize(Vector2 size, float angle)
        {
            double radians = angle * System.Math.PI / 180.0;
            float c = (float)System.Math.Abs(System.Math.Cos(radians));
            float s = (float)System.Math.Abs(System.Math.Sin(radians));
            return new Vector2(c * size.x + s * size.y, s * size.x + c * size.y) * 0.5f;
        }

        private static RaycastHit2D First(List<RaycastHit2D> hits)
        {
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        private static int Fill<T>(List<T> found, T[] results)
        {
            int count = System.Math.Min(found.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = found[i];
            }
            return count;
        }

        // Two colliders touching, in either order, as trigger or as collision.
        private sealed class ContactPair
        {
            public readonly Collider2D a;
            public readonly Collider2D b;
            public readonly bool trigger;

            public ContactPair(Collider2D a, Collider2D b, bool trigger)
            {
                this.a = a;
                this.b = b;
                this.trigger = trigger;
            }

            public override bool Equals(object obj)
            {
                ContactPair other = obj as ContactPair;
                return other != null && other.trigger == trigger
                    && ((ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a)));
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b) ^ (trigger ? 1 : 0);
            }
        }
    }

    // A collider's shape in world space: a circle, or an axis-aligned box (min, max).
    internal struct Shape2D
    {
        public bool isCircle;
        public Vector2 center;
        public float radius;
        public Vector2 min;
        public Vector2 max;

        public static Shape2D Circle(Vector2 center, float radius)
        {
            Vector2 r = new Vector2(radius, radius);
            return new Shape2D { isCircle = true, center = center, radius = radius, min = center - r, max = center + r };
        }

        public static Shape2D Box(Vector2 min, Vector2 max)
        {
            return new Shape2D { isCircle = false, center = (min + max) * 0.5f, min = min, max = max };
        }

        // Grown by a swept circle (round: circles stay circles) or box (everything becomes its box, grown).
        public Shape2D Grown(Vector2 by, bool round)
        {
            if (isCircle && round)
            {
                return Circle(center, radius + by.x);
            }
            return Box(min - by, max + by);
        }

        public static bool Overlaps(Shape2D a, Shape2D b)
        {
            if (a.isCircle && b.isCircle)
            {
                float r = a.radius + b.radius;
                return (a.center - b.center).sqrMagnitude <= r * r;
            }
            if (a.isCircle || b.isCircle)
            {
                Shape2D circle = a.isCircle ? a : b;
                Shape2D box = a.isCircle ? b : a;
                return (box.Clamp(circle.center) - circle.center).sqrMagnitude <= circle.radius * circle.radius;
            }
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }

        // Where two overlapping shapes touch, and the normal pointing from b toward a.
        public static void Contact(Shape2D a, Shape2D b, out Vector2 point, out Vector2 normal)
        {
            if (a.isCircle && b.isCircle)
            {
                Vector2 d = a.center - b.center;
                normal = d.sqrMagnitude > 0f ? d.normalized : Vector2.up;
                point = b.center + normal * b.radius;
            }
            else if (a.isCircle)
            {
                point = b.Clamp(a.center);
                if (point != a.center)
                {
                    normal = (a.center - point).normalized;
                }
                else
                {
                    normal = b.NearestFace(a.center);
                    point = normal.x != 0f
                        ? new Vector2(normal.x > 0f ? b.max.x : b.min.x, a.center.y)
                        : new Vector2(a.center.x, normal.y > 0f ? b.max.y : b.min.y);
                }
            }
            else if (b.isCircle)
            {
                Vector2 q = a.Clamp(b.center);
                normal = q != b.center ? (q - b.center).normalized : -a.NearestFace(b.center);
                point = b.center + normal * b.radius;
            }
            else
            {
                float overlapX = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
                float overlapY = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
                if (overlapX < overlapY)
                {
                    normal = new Vector2(a.center.x >= b.center.x ? 1f : -1f, 0f);
                    point = new Vector2(normal.x > 0f ? b.max.x : b.min.x, (Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) * 0.5f);
                }
                else
                {
                    normal = new Vector2(0f, a.center.y >= b.center.y ? 1f : -1f);
                    point = new Vector2((Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) * 0.5f, normal.y > 0f ? b.max.y : b.min.y);
                }
            }
        }

        // The ray (unit direction) enters the shape within maxDistance: at t, through the face with this normal.
        public bool RayHit(Vector2 origin, Vector2 direction, float maxDistance, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -direction;
            if (isCircle)
            {
                Vector2 m = origin - center;
                float c = m.sqrMagnitude - radius * radius;
                if (c <= 0f)
                {
                    return true;
                }
                float b = Vector2.Dot(m, direction);
                float disc = b * b - c;
                if (b > 0f || disc < 0f)
                {
                    return false;
                }
                t = -b - (float)System.Math.Sqrt(disc);
                normal = (origin + direction * t - center).normalized;
                return t <= maxDistance;
            }
            if (Clamp(origin) == origin)
            {
                return true;
            }
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            if (!Slab(origin.x, direction.x, min.x, max.x, Vector2.right, ref near, ref far, ref normal)
                || !Slab(origin.y, direction.y, min.y, max.y, Vector2.up, ref near, ref far, ref normal)
                || near > far || far < 0f)
            {
                return false;
            }
            t = Mathf.Max(near, 0f);
            return t <= maxDistance;
        }

        private static bool Slab(float o, float d, float lo, float hi, Vector2 axis, ref float near, ref float far, ref Vector2 normal)
        {
            if (Mathf.Abs(d) < 1e-9f)
            {
                return o >= lo && o <= hi;
            }
            float t1 = (lo - o) / d;
            float t2 = (hi - o) / d;
            Vector2 entered = -axis;
            if (t1 > t2)
            {
                float swap = t1;
                t1 = t2;
                t2 = swap;
                entered = axis;
            }
            if (t1 > near)
            {
                near = t1;
                normal = entered;
            }
            far = Mathf.Min(far, t2);
            return true;
        }

        // The closest point of the box to p.
        private Vector2 Clamp(Vector2 p)
        {
            return new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
        }

        // The outward normal of the box face nearest to a point inside it.
        private Vector2 NearestFace(Vector2 p)
        {
            float left = p.x - min.x;
            float right = max.x - p.x;
            float down = p.y - min.y;
            float up = max.y - p.y;
            float least = Mathf.Min(Mathf.Min(left, right), Mathf.Min(down, up));
            if (least == up)
            {
                return Vector2.up;
            }
            if (least == down)
            {
                return Vector2.down;
            }
            return least == right ? Vector2.right : Vector2.left;
        }
    }
}
