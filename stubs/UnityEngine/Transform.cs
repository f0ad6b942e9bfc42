// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy, local and world position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform m_Parent;

        internal void TakeOver(Transform old)
        {
            localPositionField = old.localPositionField;
            localRotationField = old.localRotationField;
            localScaleField = old.localScaleField;
            m_Parent = old.m_Parent;
            if (m_Parent != null)
            {
                m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (Transform child in children)
            {
                child.m_Parent = this;
            }
        }

        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }

        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPositionField : m_Parent.TransformPoint(localPositionField); }
            set { localPositionField = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotationField : m_Parent.rotation * localRotationField; }
            set { localRotationField = m_Parent == null ? value : Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? localScaleField : Vector3.Scale(m_Parent.lossyScale, localScaleField); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = FromTo(Vector3.up, value); } }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Iterates a snapshot, so reparenting children inside a foreach still visits each of them;
        /// Unity enumerates the live children by index and would skip some.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// No check stops parenting a transform to itself or a descendant, which makes a cycle
        /// here; Unity refuses that with an error.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            List<Component> wasActive = EngineLoop.ActiveComponents(gameObject);
            SetParentSilently(p, worldPositionStays);
            EngineLoop.ApplyActivation(gameObject, wasActive);
        }

        internal void SetParentSilently(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                localScaleField = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        internal void Detach()
        {
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
                m_Parent = null;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPositionField + localRotationField * Vector3.Scale(localScaleField, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 unrotated = Inverse(localRotationField) * (inParent - localPositionField);
            return new Vector3(Divide(unrotated.x, localScaleField.x), Divide(unrotated.y, localScaleField.y), Divide(unrotated.z, localScaleField.z));
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotationField = localRotationField * Quaternion.AngleAxis(angle, axis);
        }

        private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        private static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        private static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized, b = to.normalized;
            float dot = Vector3.Dot(a, b);
            if (dot < -0.999999f)
            {
                return Quaternion.AngleAxis(180f, Mathf.Abs(a.x) < 0.9f ? Vector3.Cross(a, Vector3.right).normalized : Vector3.Cross(a, Vector3.up).normalized);
            }
            Vector3 c = Vector3.Cross(a, b);
            Quaternion q = new Quaternion(c.x, c.y, c.z, 1f + dot);
            float m = Mathf.Sqrt(Quaternion.Dot(q, q));
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Treated as localPosition; Unity measures it from the anchors, so the two agree only
            // for some anchor and pivot settings.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        /// <summary>
        /// Always centered on the pivot and as big as sizeDelta; Unity places rect by the pivot
        /// and, with spread anchors, adds the parent's size.
        /// </summary>
        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); } }
    }
}
