/*
 * While go is set, spins this object around its z axis at speed degrees per second; reverse turns
 * it the other way.
 */
using UnityEngine;

public class RotateThis : MonoBehaviour
{
    public bool go;
    public float speed;
    public bool reverse;
    // Update is called once per frame
    void Update()
    {
        if(go)
        {
            if(reverse)
            {
                // Scaling by deltaTime keeps the turn rate the same at any frame rate.
                transform.Rotate(Vector3.forward, -speed * Time.deltaTime);
            }
            else
            {
                transform.Rotate(Vector3.forward, speed * Time.deltaTime);
            }
        }
    }
}
