/*
 * Each frame, casts a short ray along direction against solidLayer. On a hit, it spawns
 * crystalCluster at the hit point, rotated to the surface normal, and destroys itself; otherwise
 * it is destroyed one second after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public LayerMask solidLayer;
    public GameObject crystalCluster;

    public Vector2 direction;

    void Start()
    {
        StartCoroutine(SelfDestruct(1f));
    }

    void Update()
    {
        // The ray reaches 1.1 times half the world y scale, e.g. a projectile 0.5 tall checks
        // 0.275 units ahead.
        float range = this.transform.lossyScale.y / 2;

        Debug.DrawRay(this.transform.position, direction * range * 1.1f, Color.blue);
        RaycastHit2D hit = Physics2D.Raycast(this.transform.position, direction, range * 1.1f, solidLayer);

        if (hit)
        {
            // Atan2(x, y) measures the normal's angle clockwise from up, and negating it for z
            // rotation turns the cluster's up axis onto the normal, e.g. normal (1,0) gives 90 and
            // a rotation of -90.
            float angle = Mathf.Atan2(hit.normal.x, hit.normal.y) * Mathf.Rad2Deg;

            GameObject.Instantiate(crystalCluster, hit.point, Quaternion.Euler(new Vector3(0, 0, -angle)));
            GameObject.Destroy(this.gameObject);
        }
    }

    IEnumerator SelfDestruct(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameObject.Destroy(this.gameObject);
    }

}
