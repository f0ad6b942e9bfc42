// Stand-in for Unity's Rigidbody2D (UnityEngine): a body whose velocity moves its transform in fixed steps (no collision response).
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }

        private Vector2 pendingForce;
        private bool hasMoveTarget;
        private Vector2 moveTarget;

        public Vector2 position
        {
            get { return transform.position; }
        }

        // Force is gathered and applied at the next step; an impulse changes the velocity at once, as in Box2D.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                pendingForce += force;
            }
        }

        // Moves the body there at the next step.
        public void MovePosition(Vector2 position)
        {
            hasMoveTarget = true;
            moveTarget = position;
        }

        // One fixed step: gravity and forces into velocity, drag as Unity applies it, then the move.
        internal void Step(float dt)
        {
            Vector2 v = velocity + (Physics2D.gravity * gravityScale + pendingForce / mass) * dt;
            v *= 1f / (1f + drag * dt);
            pendingForce = Vector2.zero;

            bool freezeX = (constraints & RigidbodyConstraints2D.FreezePositionX) != 0;
            bool freezeY = (constraints & RigidbodyConstraints2D.FreezePositionY) != 0;
            if (freezeX)
            {
                v.x = 0f;
            }
            if (freezeY)
            {
                v.y = 0f;
            }
            velocity = v;

            Vector3 current = transform.position;
            Vector2 target = hasMoveTarget ? moveTarget : (Vector2)current + v * dt;
            hasMoveTarget = false;
            if (freezeX)
            {
                target.x = current.x;
            }
            if (freezeY)
            {
                target.y = current.y;
            }
            if (target.x != current.x || target.y != current.y)
            {
                transform.position = new Vector3(target.x, target.y, current.z);
            }
        }
    }
}
