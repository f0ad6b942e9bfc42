using UnityEngine;

/// <summary>
/// On pooled effects (push particles, jump effect): keeps the object at target plus offset, keeping
/// its own depth, so the effect travels with Ralph.
/// </summary>
public class TrueFollow : MonoBehaviour
{
    public Transform target;
    public Vector2 offset;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = new Vector3(target.position.x + offset.x, target.position.y + offset.y, transform.position.z);
        }
    }
}
