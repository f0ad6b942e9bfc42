using UnityEngine;

public class BossCharNoRotate : MonoBehaviour
{
    Transform player;
    Vector3 inverse;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        inverse = new Vector3(-1f,1f,1f);

    }

    // Update is called once per frame
    void Update()
    {
        // Rotation is cleared on every frame, so a parent that is turning never tilts this object,
        // and only the x scale flips.
        transform.rotation = Quaternion.identity;
        if (player.CompareTag("Player"))
        {
            // A negative dot product means the player is behind this object's right axis, so the
            // sprite is mirrored on x.
            if (Vector2.Dot(transform.right, player.position - transform.position) < 0)
            {
                transform.localScale = inverse;
            }
            else
            {
                transform.localScale = Vector3.one;
            }

        }

    }
}
