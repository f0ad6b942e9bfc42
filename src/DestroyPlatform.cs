/*
 * Carves through destructible terrain as the attached platform moves. On contact with a
 * Destructible object it slows the platform, then removes a ShakePlatform1 object, a DestroyMe
 * object or a run of tilemap cells, and afterwards restores the recorded base speed. Start reads
 * speed and direction from whichever mover component is present and sizes the cell buffers from a
 * child collider. The collision callbacks only choose a case and start coroutines, which do the
 * delayed removal and spawn pooled crumble particles. Non-boss platforms wait 2.5 / baseSpeed
 * seconds before clearing; boss platforms clear at once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;
public class DestroyPlatform : MonoBehaviour
{
    /// <summary>
    /// Its cell grid sets colliderWidth and the cell positions that get cleared.
    /// </summary>
    public Tilemap tilemap;
    /// <summary>
    /// Cleared at the same cell positions, which are computed on tilemap's grid only.
    /// </summary>
    [SerializeField] private Tilemap[] otherTileMaps;
    /// <summary>
    /// When set, trigger contact with a Lethal-tagged collider also clears a run of cells.
    /// </summary>
    [SerializeField] private bool canDestroyLethal;
    /// <summary>
    /// Read from the mover in Start. It is restored after each removal and divides the non-boss
    /// delays.
    /// </summary>
    private float baseSpeed;
    [SerializeField] GameObject earthCrumbleParticles;
    private RaycastHit2D[] collisionHits;
    private Vector3Int[] tileMapPossitions;
    /// <summary>
    /// Every entry stays null, so SetTiles with this array empties the cells it is given.
    /// </summary>
    private TileBase[] tilemapBase;
    /// <summary>
    /// Reused list of cells to clear, one per cell of collider width. It stays null until Start
    /// finishes setup.
    /// </summary>
    private Vector3Int[] inbetweenPositions;
    private BoxCollider2D destroyTilesCollider;
    private int colliderWidth;
    /// <summary>
    /// Copied once in Start. A nonzero x makes DestroyTileRow clear along y instead of x.
    /// </summary>
    Vector2 moveDirection;
    MovePlatform movePlatform;
    BossMovePlatform movePlatformBoss;
    Boss3MovePlat movePlatformBoss3;
    public bool isBoss;
    /// <summary>
    /// The ShakePlatform1 object most recently handed to DestroyShakePlatform, so repeated
    /// callbacks for it start no second shake.
    /// </summary>
    GameObject setForDestruction;
    /// <summary>
    /// When set, ChangeSpeed leaves the platform's speed untouched.
    /// </summary>
    public bool noWait;
    ShakePlatform shakePlatform;
    private void Awake()
    {
        // Adds a pool for the crumble particles to the pooler's incoming list, passing the prefab,
        // its name and a size of 10.
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(earthCrumbleParticles, earthCrumbleParticles.name, 10, true));
    }
    void Start()
    {
        // The first mover found, in this order, supplies speed and direction. A boss mover sets
        // isBoss, which changes the collider child, the crumble pattern and the clear delay.
        if (GetComponent<MovePlatform>() != null)
        {
            movePlatform = GetComponent<MovePlatform>();
            baseSpeed = movePlatform.speed;
            moveDirection = movePlatform.direction;
            isBoss = false;
        }
        else if (GetComponent<BossMovePlatform>() != null)
        {
            movePlatformBoss = GetComponent<BossMovePlatform>();
            baseSpeed = movePlatformBoss.speed;
            moveDirection = movePlatformBoss.direction;
            isBoss = true;
        }
        else if (GetComponent<Boss3MovePlat>() != null)
        {
            movePlatformBoss3 = GetComponent<Boss3MovePlat>();
            baseSpeed = movePlatformBoss3.roboSpeed;
            moveDirection = movePlatformBoss3.direction;
            isBoss = true;
        }
        else
        {
            // With no mover, baseSpeed stays 0 and moveDirection stays zero.
            Debug.Log("!you fucked it up! Needs a moveplatform!");
        }

        // On this level the component removes itself before sizing its buffers, so
        // inbetweenPositions stays null.
        if (CarryoverInfo.Instance.lvl33final)
        {
            Destroy(gameObject.GetComponent<DestroyPlatform>());
            return;
        }

        // Non-boss platforms cut with a child named DestroyTilesCollider; bosses cut with their
        // Spikes child.
        if (!isBoss)
        {
            destroyTilesCollider = transform.Find("DestroyTilesCollider").GetComponent<BoxCollider2D>();
        }
        else
        {
            shakePlatform = GetComponent<ShakePlatform>();
            destroyTilesCollider = transform.Find("Spikes").GetComponent<BoxCollider2D>();
        }

        // Counts the cells between the cells holding the collider's corners, plus one for the
        // inclusive end. For example, corners in cells (4,2) and (4,5) give 3 + 1 = 4. The cast
        // truncates any fractional distance.
        colliderWidth = (int)Vector3Int.Distance(tilemap.WorldToCell(destroyTilesCollider.bounds.min), tilemap.WorldToCell(destroyTilesCollider.bounds.max)) + 1;
        inbetweenPositions = new Vector3Int[colliderWidth];
        tilemapBase = new TileBase[colliderWidth];
        Array.Clear(tilemapBase, 0, colliderWidth);
        
    }
    /// <summary>
    /// Only a MovePlatform's speed is changed; boss movers and noWait keep their speed. Callers
    /// pass 0.75 while a removal is pending and baseSpeed when it is done.
    /// </summary>
    void ChangeSpeed(float speed)
    {
        if (noWait) {
            return;
        }
        if (movePlatform != null)
        {
            movePlatform.speed = speed;
            return;
        }
        else if (movePlatformBoss != null)
        {
            return;
        }
        else if (movePlatformBoss3 != null)
        {
            return;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {


        // Unlike OnCollisionEnter2D, this path spawns no crumble particles.
        if (canDestroyLethal && collision.gameObject.CompareTag("Lethal"))
        {
            ChangeSpeed(0.75f);
            StartCoroutine(DestroyTileRow());
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        // Entry, exit and, for bosses, stay all run this same dispatch, so one contact can start
        // several removal coroutines.
        if (collision.gameObject.CompareTag("Destructible"))
        {
            // Checked in order: a ShakePlatform1, then a DestroyMe, else the cells under the
            // collider.
            if (collision.gameObject.GetComponent<ShakePlatform1>() != null)
            {
                ChangeSpeed(0.75f);
                StartCoroutine(DestroyShakePlatform(collision));
                return;
            }
            else if (collision.gameObject.GetComponent<DestroyMe>() != null)
            {
                ChangeSpeed(0.75f);
                StartCoroutine(DestroyRandomStuff(collision.gameObject.GetComponent<DestroyMe>()));


                return;
            }
            else
            {
                ChangeSpeed(0.75f);
                StartCoroutine(DestroyTileRow());
            }
        }
    }
    void OnCollisionStay2D(Collision2D collision)
    {
        // Only boss platforms keep removing during contact, restarting the coroutines on every
        // physics step of the contact.
        if (isBoss)
        {
            if (collision.gameObject.CompareTag("Destructible"))
            {
                if (collision.gameObject.GetComponent<ShakePlatform1>() != null)
                {
                    ChangeSpeed(0.75f);
                    StartCoroutine(DestroyShakePlatform(collision));
                    return;
                }
                else if (collision.gameObject.GetComponent<DestroyMe>() != null)
                {
                    ChangeSpeed(0.75f);
                    StartCoroutine(DestroyRandomStuff(collision.gameObject.GetComponent<DestroyMe>()));


                    return;
                }
                else
                {
                    ChangeSpeed(0.75f);
                    StartCoroutine(DestroyTileRow());
                }
            }
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Destructible"))
        {
            if (collision.gameObject.GetComponent<ShakePlatform1>() != null)
            {
                ChangeSpeed(0.75f);
                StartCoroutine(DestroyShakePlatform(collision));
            }
            else if (collision.gameObject.GetComponent<DestroyMe>() != null)
            {
                ChangeSpeed(0.75f);
                StartCoroutine(DestroyRandomStuff(collision.gameObject.GetComponent<DestroyMe>()));


            }
            else
            {
                ChangeSpeed(0.75f);
                StartCoroutine(DestroyTileRow());
            }
            // Particles are spawned once per Destructible collision entry, whichever case was
            // chosen.
            StartCoroutine(IE_SpawnCrumble());
        }

    }

    IEnumerator IE_SpawnCrumble()
    {

        if (isBoss)
        {
            // While the boss shakes, no particles appear. Otherwise four appear up the boss at y
            // offsets -2, 0, 2 and 4, each 0.05 to 0.1 s apart, at z -3.
            if (!shakePlatform.isShaking)
            {
                ObjectPooler.Instance.Spawn(earthCrumbleParticles, transform.position + new Vector3(0.2f, -2, -3), Quaternion.identity);
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f));
                ObjectPooler.Instance.Spawn(earthCrumbleParticles, transform.position + new Vector3(0.2f, 0, -3), Quaternion.identity);
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f));
                ObjectPooler.Instance.Spawn(earthCrumbleParticles, transform.position + new Vector3(0.2f, 2, -3), Quaternion.identity);
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f));
                ObjectPooler.Instance.Spawn(earthCrumbleParticles, transform.position + new Vector3(0.2f, 4, -3), Quaternion.identity);
            }
        }
        else
        {
            // Uses the same 2.5 / baseSpeed delay as DestroyTileRow, so the particles coincide
            // with the clear: a speed of 5 waits 0.5 s.
            yield return new WaitForSeconds(2.5f / baseSpeed);
            // Two puffs at x -0.6 and 0.6 are rotated with the platform and scaled by the collider
            // height, so they follow the cutting edge at any orientation.
            ObjectPooler.Instance.Spawn(earthCrumbleParticles, transform.position + transform.rotation * new Vector3(-0.6f, -1.2f, -3) * destroyTilesCollider.size.y, Quaternion.identity);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f) / baseSpeed);
            ObjectPooler.Instance.Spawn(earthCrumbleParticles, transform.position + transform.rotation * new Vector3(0.6f, -1.2f, -3) * destroyTilesCollider.size.y, Quaternion.identity);
        }
    }

    IEnumerator DestroyTileRow()
    {
        // Null when Start has not finished setup, including after the self-removal on the final
        // level.
        if (inbetweenPositions == null)
        {
            yield break;
        }
        Array.Clear(inbetweenPositions, 0, colliderWidth);

        bool plus = true;

        // Bosses clear at once. Other platforms wait 2.5 / baseSpeed seconds, for example 0.5 s at
        // speed 5.
        if (!isBoss)
        {
            yield return new WaitForSeconds(2.5f / baseSpeed);
        }

        Vector3Int hitPosition;
        Vector3Int cell;

        Quaternion rotation = transform.rotation;
        // The angle is rounded to whole degrees, so a right angle read back as 89.9999 still
        // counts as 90; any other angle starts from bounds.min and counts upward.
        int angle = Mathf.RoundToInt(rotation.eulerAngles.z);
        // Sets the start corner and counting direction. At 0 and 270 degrees the run goes up from
        // bounds.min; at 90 and 180 it goes down from bounds.max. Any other angle takes the
        // default case and keeps plus true.
        switch (angle)
        {
            default:
                hitPosition = tilemap.WorldToCell(destroyTilesCollider.bounds.min);
                break;
            case 0:
                hitPosition = tilemap.WorldToCell(destroyTilesCollider.bounds.min);
                plus = true;
                break;
            case 90:
                hitPosition = tilemap.WorldToCell(destroyTilesCollider.bounds.max);
                plus = false;
                break;
            case 180:
                hitPosition = tilemap.WorldToCell(destroyTilesCollider.bounds.max);
                plus = false;
                break;
            case 270:
                hitPosition = tilemap.WorldToCell(destroyTilesCollider.bounds.min);
                plus = true;
                break;
        }
        cell=hitPosition;


        // Horizontal movement clears a column along y; otherwise a row along x is cleared. For
        // example, start (3,5), plus and width 3 give (3,5), (3,6), (3,7); with plus false they
        // give (3,5), (3,4), (3,3).
        if (Mathf.Abs(moveDirection.x) != 0)
        {
            for (int i = 0; i < colliderWidth; i++)
            {
                if (plus==true)
                {
                    cell.y = hitPosition.y + i;
                }
                else
                {
                    cell.y = hitPosition.y - i;
                }

                inbetweenPositions[i] = cell;
            }
        }
        else
        {
            for (int i = 0; i < colliderWidth; i++)
            {
                if (plus == true)
                {
                    cell.x = hitPosition.x + i;
                }
                else
                {
                    cell.x = hitPosition.x - i;
                }

                inbetweenPositions[i] = cell;
            }
        }
        // The null tiles empty each listed cell, first in the main tilemap and then in every other
        // tilemap.
        tilemap.SetTiles(inbetweenPositions, tilemapBase);

        foreach (Tilemap map in otherTileMaps)
        {
            map.SetTiles(inbetweenPositions, tilemapBase);
        }

        ChangeSpeed(baseSpeed);
    }

    IEnumerator DestroyRandomStuff(DestroyMe destroyMe)
    {
        // The target can be destroyed during the half-second wait. Unity's null check on a
        // destroyed component then skips both the call and the speed restore.
        yield return new WaitForSeconds(0.5f);
        if (destroyMe != null)
        {
            destroyMe.DestroyThis();
            ChangeSpeed(baseSpeed);
        }

    }
    IEnumerator DestroyShakePlatform(Collision2D collision)
    {
        // Once an object is recorded, further callbacks for it start nothing new, so it is shaken
        // and destroyed only once from here.
        if (setForDestruction != collision.gameObject)
        {
            setForDestruction = collision.gameObject;
            collision.gameObject.GetComponent<ShakePlatform1>().StartShake();
            yield return new WaitForSeconds(0.5f);
            collision.gameObject.GetComponent<ShakePlatform1>().DestroyThisNow();
            ChangeSpeed(baseSpeed);
        }
    }
}
