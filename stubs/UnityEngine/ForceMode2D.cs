// Stand-in for Unity's ForceMode2D (UnityEngine): how Rigidbody2D.AddForce applies a force.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }
}
