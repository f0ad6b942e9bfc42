/*
 * Hides and locks the system cursor and moves this object as a virtual cursor around ralph, offset
 * by accumulated mouse motion and placed at z offset -3.
 */
using UnityEngine;

public class MouseCursor : MonoBehaviour
{
    public Vector2 mousePos;
    public GameObject ralph;
    public float distanceFromCenter;

    private Vector3 centerPoint;

    void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        transform.position = centerPoint = ralph.transform.position; 
        mousePos = Vector2.zero;
    }

    void Update(){
        centerPoint = ralph.transform.position;

        // Mouse motion is divided by 3 to slow the cursor.
        Vector2 translation = new Vector2(Input.GetAxis("Mouse X") / 3, Input.GetAxis("Mouse Y") / 3);
        mousePos += translation;
        distanceFromCenter = mousePos.magnitude;

        Mathf.Clamp(mousePos.x, -2, 2f);
        Mathf.Clamp(mousePos.y, -2, 2f);
        // Keeps the offset between 1 and 5 units from ralph.
        mousePos = ClampMagnitude(mousePos, 5, 1);
        
        transform.position = centerPoint + new Vector3(mousePos.x, mousePos.y, -3);
    }

    /// <summary>
    /// Rescales v onto the max or min radius: (6,8) of length 10 returns (3,4), (0.3,0.4) becomes
    /// (0.6,0.8), and a zero vector stays zero.
    /// </summary>
    public static Vector3 ClampMagnitude(Vector3 v, float max, float min) {
        double sm = v.sqrMagnitude;
        if (sm > (double)max * (double)max) return v.normalized * max;
        else if (sm < (double)min * (double)min) return v.normalized * min;
        return v;
    }
}
