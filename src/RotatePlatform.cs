using UnityEngine;

/// <summary>
/// Turns its object around the z axis at speed degrees per second while go is set. Lightning hits
/// and RotatoChangeCOlor toggle go.
/// </summary>
public class RotatePlatform : MonoBehaviour
{
    public bool go;
    public float speed;

    void Update()
    {
        if (go)
        {
            transform.Rotate(Vector3.forward, speed * Time.deltaTime);
        }
    }
}
