/*
 * Moves this object along with a camera. Its x and y are its start position plus the camera's x
 * and y times m_scrollingSpeed, and its own z is kept.
 */
using UnityEngine;

public class Scroller:MonoBehaviour
{ 
    public GameObject m_movingCam;
    public float m_scrollingSpeed = 1;
    Vector3 m_starPosition;
    // Use this for initialization
    void Start()
    {
        m_starPosition = gameObject.transform.position;
    }
       
    // Update is called once per frame
    void Update()
    {
        if (m_movingCam != null)
        {
            // Example: with speed 0.5 and the camera at x 10, the object sits 5 units right of its
            // start.
            gameObject.transform.position = new Vector3(m_starPosition.x + m_movingCam.transform.position.x * m_scrollingSpeed, m_starPosition.y + m_movingCam.transform.position.y * m_scrollingSpeed, gameObject.transform.position.z);
        }

    }
}
