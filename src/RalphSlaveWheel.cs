/*
 * Drives a wheel-and-platform rig. Awake draws one speed factor and applies it to the platform and
 * two rotators. A coroutine then spawns pooled push particles in short bursts and clears the
 * platform's wait flag at each push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RalphSlaveWheel : MonoBehaviour
{
    [SerializeField]
    private GameObject pushParticles;

    private WaitForSeconds waitForSec;
    private bool keepPushing = true;
    private GameObject pushParticleInst;
    private WaitForSeconds waitForEndOfPush;
    private MovePlatform movePlatform;
    private float randomSpeedFactor;

    private void Awake()
    {
        movePlatform = GetComponent<MovePlatform>();
        // One shared factor of 0.8 to 1.2 keeps the three speeds in step: 1.1 gives 2.2, 220 and
        // 660.
        randomSpeedFactor = Random.Range(0.8f, 1.2f);
        movePlatform.speed = 2 * randomSpeedFactor;

        Transform wheelObj = transform.parent.Find("Wheel");
        wheelObj.GetComponent<RotateThis>().speed = 200 * randomSpeedFactor;

        Transform ralph = transform.Find("RotatingRalph");
        ralph.GetComponent<RotateThis>().speed = 600 * randomSpeedFactor;
    }
    // Start is called before the first frame update
    void Start()
    {
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(pushParticles, pushParticles.name, 3, true));
        StartCoroutine(IE_PushParticles());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private IEnumerator IE_PushParticles()
    {
        while (keepPushing)
        {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.7f));
            // The angle from down to left is a constant -90 degrees on z.
            pushParticleInst = ObjectPooler.Instance.Spawn(pushParticles, (Vector2)transform.position, Quaternion.Euler(
                new Vector3(0, 0, Vector2.SignedAngle(Vector2.down, -Vector2.right))));
            pushParticleInst.GetComponent<ParticleSystem>().Play();
            movePlatform.wait = false;
            // Particles run for 0.1 to 0.3 seconds after a gap of 0.1 to 0.7 seconds; the field
            // holds only the latest spawn.
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
            pushParticleInst.GetComponent<ParticleSystem>().Stop();
        }
    }
}
