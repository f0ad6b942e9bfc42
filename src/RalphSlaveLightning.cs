/*
 * Repeatedly fires a lightning bolt from this object to a tesla coil, with sound, a coil animation
 * and a pooled impact effect. Awake registers a one-object pool for the impact before Start
 * launches the coroutine that spawns from it. Start places the bolt ends once, so moving either
 * object later leaves the bolt where it was.
 */
using DigitalRuby.LightningBolt;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RalphSlaveLightning : MonoBehaviour
{
    [SerializeField]
    private GameObject lightningBoltPrefab;
    [SerializeField]
    private Transform teslaCoil;
    private Animator teslaCoilAnimator;
    
    [SerializeField]
    [Header("Animations Objects")]
    private GameObject lightningOutburstAnimation;
    [SerializeField]
    private GameObject lightningImpactAnimation;

    private AudioSource electricSound;

    private GameObject lightningBoltInst;
    private Transform lightningBoltEnd;
    private Transform lightningBoltStart;
    private LightningBoltScript lightningBoltScript;

    private bool keepGoing = true;

    void Awake()
    {
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(lightningImpactAnimation, 
            lightningImpactAnimation.name, 1));
    }

    void Start()
    {
        teslaCoilAnimator = teslaCoil.GetComponent<Animator>();

        lightningBoltInst = Instantiate(lightningBoltPrefab);
        lightningBoltEnd = lightningBoltInst.transform.Find("LightningEnd");
        lightningBoltStart = lightningBoltInst.transform.Find("LightningStart");
        lightningBoltScript = lightningBoltInst.GetComponent<LightningBoltScript>();

        electricSound = GetComponent<AudioSource>();
        // Pitch is drawn once, so each instance keeps one pitch for every shot.
        electricSound.pitch = Random.Range(0.8f, 1.2f);

        lightningBoltStart.position = transform.position;
        // The bolt ends 0.8 above the coil's pivot, which is also where each impact spawns.
        lightningBoltEnd.position = teslaCoil.position + new Vector3(0,0.8f,0);
        StartCoroutine(IE_ShootLightning());
    }

    private IEnumerator IE_ShootLightning()
    {
        while(keepGoing)
        {
            // Each shot waits 0.5 to 3 seconds, and the impact gets a random whole-degree spin.
            yield return new WaitForSeconds(Random.Range(0.5f,3f));
            electricSound.Play();
            lightningBoltScript.Trigger();

            teslaCoilAnimator.SetTrigger("play");
            ObjectPooler.Instance.Spawn(lightningImpactAnimation, lightningBoltEnd.position,
                Quaternion.Euler(new Vector3(0,0,Random.Range(0, 360))));
        }
    }
}
