/*
 * Makes a fixture flicker in bursts. One coroutine waits 1.5 to 2.5 seconds, then switches every
 * child sprite and the child particle renderer off and back on a few times, playing the child
 * audio at a random pitch each time they return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MechanicalLightFlicker : MonoBehaviour
{
    private SpriteRenderer[] spriteRenderer;
    private Renderer particleSystemRenderer;
    AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponentInChildren<AudioSource>();
        spriteRenderer = GetComponentsInChildren<SpriteRenderer>();
        particleSystemRenderer = GetComponentInChildren<ParticleSystem>().GetComponent<Renderer>();
        StartCoroutine(Flickering());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Flickering()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
            // The bound is drawn again on each check, so at least one flicker always runs and a
            // burst ends at the first draw of 1 to 4 that is not above i.
            for (int i = 0; i < Random.Range(1, 5); i++)
            {
                particleSystemRenderer.enabled = false;
                for (int j = 0; j < spriteRenderer.Length; j++)
                {
                    // Sprites are inverted rather than disabled, and the second loop inverts them
                    // back.
                    spriteRenderer[j].enabled = !spriteRenderer[j].enabled;
                }
                yield return new WaitForSeconds(Random.Range(0.05f, 0.2f));
                audioSource.pitch = Random.Range(0.8f, 1.2f);
                audioSource.Play();
                particleSystemRenderer.enabled = true;
                for (int j = 0; j < spriteRenderer.Length; j++)
                {
                    spriteRenderer[j].enabled = !spriteRenderer[j].enabled;
                }
                yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
            }
        }
    }
}
