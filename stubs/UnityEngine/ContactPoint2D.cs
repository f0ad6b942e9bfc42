// Stand-in for Unity's ContactPoint2D (UnityEngine): where two colliders touch, and the normal toward the receiver.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        private Vector2 m_Point;
        private Vector2 m_Normal;

        internal ContactPoint2D(Vector2 point, Vector2 normal)
        {
            m_Point = point;
            m_Normal = normal;
        }

        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
    }
}
