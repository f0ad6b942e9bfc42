/*
 * Platform piece removed when the object named ChasePlatform collides with it, either at once or,
 * with shakeFirst set, after a short horizontal shake. DestroyThis destroys it immediately and
 * first releases the optional platformToFall by clearing its MovePlatform wait flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyMe : MonoBehaviour
{
    public GameObject platformToFall;
    public bool shakeFirst;
    public void DestroyThis()
    {
        // The null check lets platformToFall be left empty.
        if (platformToFall != null)
            platformToFall.GetComponent<MovePlatform>().wait = false;
        Destroy(this.gameObject);
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.name == "ChasePlatform" && !shakeFirst)
        {
            Destroy(this.gameObject);
        }
        else if (collision.gameObject.name == "ChasePlatform" && shakeFirst)
        {
            
            // Each new ChasePlatform contact starts another shake coroutine; the offsets come in
            // matched pairs, so the position still returns to its start.
            StartCoroutine(ShakeIt());

        }
    }

    IEnumerator ShakeIt()
    {
        // Four right-left pairs of 0.2 units with 0.05 second gaps end at the start position; with
        // the final 0.15 second pause the piece lasts 0.5 seconds.
        this.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.05f);
        this.transform.position += new Vector3(-.2f, 0, 0);
        yield return new WaitForSeconds(.05f);
        this.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.05f);
        this.transform.position += new Vector3(-.2f, 0, 0);
        yield return new WaitForSeconds(.05f);
        this.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.05f);
        this.transform.position += new Vector3(-.2f, 0, 0);
        yield return new WaitForSeconds(.05f);
        this.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.05f);
        this.transform.position += new Vector3(-.2f, 0, 0);

        yield return new WaitForSeconds(.15f);

        Destroy(this.gameObject);
    }
}
