/*
 * On the player's first entry into its trigger, starts the Animators of three linked objects and
 * shrinks a light's scale from 0.65 to zero over half a second. doOnce is never cleared, so this
 * happens once per instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GreenCrystal : MonoBehaviour
{
    public GameObject backG;
    public GameObject frontG;
    public GameObject particle;
    public GameObject lightEff;
    private Vector3 targetScale;
    private Vector3 originalScale;
    private bool doOnce;
    // Start is called before the first frame update
    void Start()
    {
        targetScale = new Vector3(0,0,0);
        originalScale = new Vector3(0.65f,0.65f,1);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.CompareTag("Player") && !doOnce) {
            doOnce = true;
            StartCoroutine(LightAnim());
            backG.GetComponent<Animator>().enabled = true;
            frontG.GetComponent<Animator>().enabled = true;
            particle.GetComponent<Animator>().enabled = true;
        }
    }
     IEnumerator LightAnim () {
        float fadeOutTime = 0.5f;
        Transform lT = lightEff.transform;
        // t starts at 0.01 and the loop stops once t passes 0.5, so the last frame may stop short
        // of zero; the line after the loop snaps the scale to the target.
        for(float t = 0.01f; t <= fadeOutTime; t+= Time.deltaTime) {
            lT.localScale = Vector3.Lerp(originalScale, targetScale, Mathf.Min(1,t/fadeOutTime)); 
            yield return null;
        }
        lT.localScale = targetScale;
    }
}
