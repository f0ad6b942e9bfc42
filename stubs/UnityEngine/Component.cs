// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: component access, enabling, coroutines, Invoke.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject m_GameObject;
        internal bool awoken;
        internal bool started;

        internal void AttachTo(GameObject go) { m_GameObject = go; }

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public string tag { get { return m_GameObject.tag; } }

        /// <summary>
        /// Any string is compared with no check that the tag is defined, whereas Unity reports an
        /// undefined tag as an error.
        /// </summary>
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    EngineLoop.Call(this, value ? "OnEnable" : "OnDisable", null);
                    if (value)
                    {
                        EngineLoop.QueueStart(this);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = EngineLoop.Call(this, methodName, value);
            // A missing method, or one that does not return IEnumerator, gives null here without
            // the error Unity logs for a coroutine that couldn't be started, and such a method
            // still runs once.
            return result is IEnumerator ? EngineLoop.StartCoroutine(this, (IEnumerator)result) : null;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutine(routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.Invoke(this, methodName, time);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
