/*
 * Pans the camera each frame from the keyboard. W/S move it vertically within -1 to 4, and A/D
 * move it horizontally within -15 to 15. I/O shrink or grow the orthographic size of the attached
 * Camera.
 */
using UnityEngine;
public class CameraController : MonoBehaviour
{
    public float m_cameraSpeed = 2f;
    public float m_zoomSpeed = 5f;
    // Use this for initialization
    void Start()
    {
        // Requests 60 frames per second; movement below is scaled by deltaTime, so speed per
        // second does not depend on it.
        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {

        float deltatime = Time.deltaTime;
        Vector3 pos = gameObject.transform.position;
        // newY carries the vertical result into the horizontal write, so holding W and D together
        // keeps both moves.
        float newY = pos.y;
        if (Input.GetKey((KeyCode.W)))
        {
            // Example: at y 3.99 with speed 2 and a 0.02 s frame, 3.99 + 0.04 = 4.03 is clamped to
            // 4.
            newY = Mathf.Min(newY + deltatime * m_cameraSpeed, 4);
            gameObject.transform.position = new Vector3(pos.x, newY, pos.z);
        }
        else if (Input.GetKey((KeyCode.S)))
        {
            newY = Mathf.Max(newY - deltatime * m_cameraSpeed, -1);
            gameObject.transform.position = new Vector3(pos.x, newY, pos.z);
        }
        if (Input.GetKey((KeyCode.A)))
        {
            float newX = Mathf.Max(pos.x - deltatime * m_cameraSpeed, -15);
            gameObject.transform.position = new Vector3(newX, newY, pos.z);
        }
        else if (Input.GetKey((KeyCode.D)))
        {
            float newX = Mathf.Min(pos.x + deltatime * m_cameraSpeed, 15);
            gameObject.transform.position = new Vector3(newX, newY, pos.z);
        }
        if (Input.GetKey((KeyCode.I)))
        {
            // Unlike the pans, the zoom is not clamped.
            gameObject.GetComponent<Camera>().orthographicSize -= Time.deltaTime * m_zoomSpeed;
        }
        else if (Input.GetKey((KeyCode.O)))
        {
            gameObject.GetComponent<Camera>().orthographicSize += Time.deltaTime * m_zoomSpeed;
        }
    }
}
