/*
 * Shuttles this object between two destinations as a teleport. After a random pause it triggers a
 * bolt between the destinations, swaps to the teleport sprite and slides to the target at high
 * speed, then restores its sprite. Pooled effects play at departure and arrival. destinationIndex
 * holds the current target and flips after each arrival.
 */
using DigitalRuby.LightningBolt;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RalphSlaveTeleport : MonoBehaviour
{
    [SerializeField]
    private GameObject teleportBoltPrefab;
    [SerializeField]
    private Transform tpDestination1;
    [SerializeField]
    private Transform tpDestination2;
    [SerializeField]
    private Animator teleportChargerAnimator;

    [SerializeField]
    [Header("Animations Objects")]
    private GameObject teleportStartAnimation;
    [SerializeField]
    private GameObject teleportEndAnimation;

    [SerializeField]
    private Sprite teleportSprite;

    private Transform[] destinationArray;
    private AudioSource tpSound;

    private GameObject teleportBoltInst;
    private Transform teleportBoltEnd;
    private Transform teleportBoltStart;
    private LightningBoltScript teleportBoltScript;

    private bool keepGoing = true;
    private SpriteRenderer spriteRenderer;
    private Sprite defaultSkin;

    void Awake()
    {
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(teleportStartAnimation,
            teleportStartAnimation.name, 1));
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(teleportEndAnimation,
            teleportEndAnimation.name, 1));
    }

    void Start()
    {
        teleportBoltInst = Instantiate(teleportBoltPrefab);
        teleportBoltEnd = teleportBoltInst.transform.Find("LightningEnd");
        teleportBoltStart = teleportBoltInst.transform.Find("LightningStart");
        teleportBoltScript = teleportBoltInst.GetComponent<LightningBoltScript>();

        tpSound = GetComponent<AudioSource>();
        tpSound.pitch = Random.Range(0.8f, 1.2f);

        spriteRenderer = GetComponent<SpriteRenderer>();
        defaultSkin = spriteRenderer.sprite;

        destinationArray = new Transform[2] { tpDestination1, tpDestination2 };

        StartCoroutine(IE_DoTeleporting());
    }

    private IEnumerator IE_DoTeleporting()
    {
        int destinationIndex = 0;
        while (keepGoing)
        {
            yield return new WaitForSeconds(Random.Range(0.8f, 2.5f));

            // The bolt starts at the other destination and ends at the target. On the first trip
            // the target is index 0, so the bolt runs from the second destination to the first,
            // wherever the object starts.
            teleportBoltStart.position = destinationArray[destinationIndex == 1 ? 0 : 1].position;
            teleportBoltEnd.position = destinationArray[destinationIndex].position;
            tpSound.Play();
            teleportBoltScript.Trigger();

            // Effects spawn 0.1 lower on z than the object, with a random whole-degree rotation.
            ObjectPooler.Instance.Spawn(teleportStartAnimation, new Vector3(transform.position.x,
                transform.position.y, transform.position.z - 0.1f), Quaternion.Euler(new Vector3(0,0,Random.Range(0, 360))));
            spriteRenderer.sprite = teleportSprite;

            // This runs alongside the slide, so the charger animation fires 0.1 seconds after
            // departure without delaying the move.
            StartCoroutine(IE_WaitAndPlay());

            // At 20 units per second, a gap of 10 takes about half a second. The stop threshold
            // scales with frame time, and the snap below removes what remains.
            while(Vector2.Distance(transform.position, destinationArray[destinationIndex].position) > (0.01f * Time.deltaTime))
            {
                transform.position = Vector3.MoveTowards(transform.position, destinationArray[destinationIndex].position,
                    20 * Time.deltaTime);
                yield return null;
            }
            transform.position = destinationArray[destinationIndex].position;

            ObjectPooler.Instance.Spawn(teleportEndAnimation, new Vector3(transform.position.x,
                transform.position.y, transform.position.z - 0.1f), Quaternion.Euler(new Vector3(0,0,Random.Range(0, 360))));
            spriteRenderer.sprite = defaultSkin;

            // Flips the target so the next trip heads back.
            if (destinationIndex == 0)
            {
                destinationIndex = 1;
            }
            else
            {
                destinationIndex = 0;
            }
        }
    }

   IEnumerator IE_WaitAndPlay()
    {
        yield return new WaitForSeconds(0.1f);
        teleportChargerAnimator.SetTrigger("play");
    }
}
