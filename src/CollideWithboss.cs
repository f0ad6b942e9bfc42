/*
 * Breakable obstacle for the boss. When TheBoss collides, it stops the charge unless dontStopMove
 * is set, then shakes the Player's camera and spawns pooled crumble pieces. It also removes an
 * optional free-move space and destroys itself. With isTilemap set, it only stops the charge and
 * stays; BossMove clears that flag on CP2Plat in phase 3, making it breakable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollideWithboss : MonoBehaviour
{
    public bool isMagnet;
    public GameObject freeMoveSpace;
    public bool isTilemap;
    public bool dontStopMove;

    //crumble data
    [Header("Cruble")]
    [SerializeField] private bool spawnCrubmle = false;
    [SerializeField] private GameObject crumbleObj;
    [SerializeField] private Vector3[] crumblePos;

    private void Start()
    {
        if (spawnCrubmle)
        {
            // One pooled piece is requested per offset, matching the spawn loop on collision.
            ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(crumbleObj, crumbleObj.name, crumblePos.Length, true));
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.name == "TheBoss")
        {
            if (isTilemap)
            {
            // While doingRP is set, tilemap contact leaves doMove alone so RP1 path movement
            // continues.
            if (collision.gameObject.GetComponent<BossMove>().doingRP != true)
            {
                collision.gameObject.GetComponent<BossMove>().doMove = false;
            }
            return;
            }
            if (dontStopMove != true)
            {
            collision.gameObject.GetComponent<BossMove>().doMove = false;
            }

            if (GameObject.FindGameObjectWithTag("Player") != null)
            {
            GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>().DoShake(10f, false);
            }

            if (spawnCrubmle)
            {
                for(int i = 0; i < crumblePos.Length; i++)
                {
                    // Offsets are relative to this object, e.g. (0,1,0) spawns one unit above it.
                    ObjectPooler.Instance.Spawn(crumbleObj,transform.position + crumblePos[i], Quaternion.identity);
                }
            }

            if (isMagnet && freeMoveSpace != null)
            {
                Destroy(freeMoveSpace);
            }
            Destroy(this.gameObject);
        }   
    }

    IEnumerator stopAfterSec(Collision2D collision)
    {
        yield return new WaitForSeconds(1f);

        collision.gameObject.GetComponent<BossMove>().doMove = false;

    }

}
