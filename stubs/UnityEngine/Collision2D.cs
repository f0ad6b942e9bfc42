// Stand-in for Unity's Collision2D (UnityEngine): the other collider of a contact and its contact points.
namespace UnityEngine
{
    public class Collision2D
    {
        private Collider2D m_Collider;
        private ContactPoint2D[] m_Contacts;

        internal Collision2D(Collider2D collider, ContactPoint2D[] contacts)
        {
            m_Collider = collider;
            m_Contacts = contacts;
        }

        public Collider2D collider { get { return m_Collider; } }
        public ContactPoint2D[] contacts { get { return m_Contacts; } }

        // As in Unity: the object of the other collider's Rigidbody2D if it has one, else the collider's own.
        public GameObject gameObject
        {
            get
            {
                Rigidbody2D body = m_Collider.attachedRigidbody;
                return body != null ? body.gameObject : m_Collider.gameObject;
            }
        }

        public Transform transform { get { return gameObject.transform; } }
    }
}
