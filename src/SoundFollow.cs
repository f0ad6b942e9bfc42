using UnityEngine;

/// <summary>
/// On the "Sound"/"Sounds" child of lava, magnets and waterfalls: keeps the sound at the point of the
/// segment waypoints[0]-waypoints[1] nearest the listener (the main camera). On a moving platform
/// (movingPlatform) the segment is rebuilt every frame around the parent, sizeX wide.
/// </summary>
public class SoundFollow : MonoBehaviour
{
    public Vector2[] waypoints;
    public bool movingPlatform;
    public float sizeX;

    void Update()
    {
        if (waypoints == null || waypoints.Length < 2 || Camera.main == null)
        {
            return;
        }
        if (movingPlatform)
        {
            Vector2 half = transform.parent.right * ((sizeX - 1) / 2);
            waypoints[0] = (Vector2)transform.parent.position - half;
            waypoints[1] = (Vector2)transform.parent.position + half;
        }

        Vector2 segment = waypoints[1] - waypoints[0];
        Vector2 listener = Camera.main.transform.position;
        float t = 0;
        if (segment.sqrMagnitude > 0)
        {
            t = Mathf.Clamp(Vector2.Dot(listener - waypoints[0], segment) / segment.sqrMagnitude, 0, 1);
        }
        Vector2 point = waypoints[0] + segment * t;
        transform.position = new Vector3(point.x, point.y, transform.position.z);
    }
}
