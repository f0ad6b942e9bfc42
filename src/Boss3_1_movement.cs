using UnityEngine;

/// <summary>
/// Moves its object (the world 3 boss in its first part) to the next of its positions, one move
/// per MoveBoss call, at speed units per second. After the last position it starts over.
/// </summary>
public class Boss3_1_movement : MonoBehaviour
{
    [SerializeField] private Transform[] positions;
    [SerializeField] private float speed = 5f;

    private int nextPosition;
    private bool moving;

    public void MoveBoss()
    {
        moving = true;
    }

    void Update()
    {
        if (moving)
        {
            // The z of the object is kept, so it stays in its drawing layer.
            Vector3 target = new Vector3(positions[nextPosition].position.x, positions[nextPosition].position.y, transform.position.z);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

            if (Vector3.Distance(transform.position, target) < 0.01f)
            {
                moving = false;
                nextPosition = (nextPosition + 1) % positions.Length;
            }
        }
    }
}
