/*
 * Carves tiles out of one tilemap on every enter, stay and exit contact. Each contact point is
 * stepped 0.1 units against its normal, the tile in that cell is cleared and a pooled crumble
 * piece is spawned. A camera shake plays at most once per second while contacts continue.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;

public class DestroyTilemap : MonoBehaviour
{
    public GameObject tilemapGameObject;

    [SerializeField] private bool doShake = true;
    [SerializeField] private GameObject crumbleObj;
    Tilemap tilemap;
    bool cooldown;

    private void Start()
    {
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(crumbleObj, crumbleObj.name, 20, false));
        if (tilemapGameObject != null)
        {
            tilemap = tilemapGameObject.GetComponent<Tilemap>();
        }
    }

    private void DestroyCollider(Collision2D collision)
    {
        
        Vector3 worldPoint = Vector3.zero;
        
        
        // DoShake clears cooldown after one second, so steady contact shakes once per second
        // rather than every physics step.
        if (!cooldown)
        {
            cooldown = true;
            if (doShake)
            {
                StartCoroutine(DoShake());
            }
        }

        // Contacts with any other object still count toward the shake but remove no tiles.
        if (tilemap != null&& tilemapGameObject == collision.gameObject)
        {
            foreach (ContactPoint2D hitInfo in collision.contacts)
            {

                // Stepping against the normal moves the sample point off the contact surface into
                // a cell, e.g. a hit at (4.0, 2.0) with normal (0,1) samples (4.0, 1.9).
                worldPoint.x = hitInfo.point.x - 0.1f * hitInfo.normal.x;
                worldPoint.y = hitInfo.point.y - 0.1f * hitInfo.normal.y;

                if (tilemap.GetTile(tilemap.WorldToCell(worldPoint)) != null)
                {
                    tilemap.SetTile(tilemap.WorldToCell(worldPoint), null);
                    // z is changed only after the cell is cleared, so it does not affect which
                    // cell is hit. The crumble spawns one unit further along the line from this
                    // object to the hit.
                    worldPoint.z = -3f;
                    Vector2 direction = ((Vector2)worldPoint - (Vector2)transform.position).normalized;

                    ObjectPooler.Instance.Spawn(crumbleObj, worldPoint + (Vector3)direction, Quaternion.identity);
                }
            }

        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        DestroyCollider(collision);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        DestroyCollider(collision);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        DestroyCollider(collision);
    }


    IEnumerator DoShake()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>().DoShake(10f, false);
        }
        yield return new WaitForSeconds(1f);
        cooldown = false;
    }
}
