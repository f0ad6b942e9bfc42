// Stand-in for Unity's RigidbodyConstraints2D (UnityEngine): the axes a Rigidbody2D may not move along.
namespace UnityEngine
{
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }
}
