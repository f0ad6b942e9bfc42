/*
 * Makes a sprite or UI image pulse its alpha between its starting value and a dimmer target, and
 * tints any child particle system to match. Start records the starting color and launches one
 * endless fade coroutine. That coroutine writes currentColor, which Update copies into the
 * particles' color over lifetime every frame. isUI chooses whether an Image or a SpriteRenderer is
 * driven, so the matching component must be on the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightFlicker : MonoBehaviour
{
    public float speed = 1;

    //Flicker vars   
    public float fadeToAlpha = 0.5f;
    [SerializeField]
    private float minSpeed = 1.8f;
    [SerializeField]
    private float maxSpeed = 3f;
    public bool isUI;
    private Color startColor;
    private float startAlpha;
    private Color currentColor;
    private float alpha;
    private SpriteRenderer sr;
    private Image img;
    private Color randomColor;

    ParticleSystem dustParticles;


    // Start is called before the first frame update
    void Start()
    {
        dustParticles = GetComponentInChildren<ParticleSystem>();
        if (isUI)
        {
            img = GetComponent<Image>();
            startColor = img.color;
        }
        else
        {
            sr = GetComponent<SpriteRenderer>();
            startColor = sr.color;
        }
        currentColor = startColor;
        startAlpha = startColor.a;
        alpha = startColor.a;
        // Targets sit within 0.05 of fadeToAlpha, clamped to 0..1; for the default 0.5 that is
        // 0.45 to 0.55.
        float targetAlpha = Mathf.Clamp(Random.Range(fadeToAlpha - 0.05f, fadeToAlpha + 0.05f), 0f, 1f);
        randomColor = new Color(
            startColor.r, startColor.g, startColor.b, targetAlpha);
        float speedFactor = Random.Range(minSpeed, maxSpeed);
        StartCoroutine(FadeColorTo(randomColor, speedFactor));
    }

    private void Update()
    {
        if (dustParticles != null)
        {
            var colOT = dustParticles.colorOverLifetime;
            colOT.color = currentColor;
        }
       
    }

    private IEnumerator FadeColorTo(Color destinationColor, float fadeSpeed)
    {
        while (true)
        {
            // Lerping by fadeSpeed times the frame time closes a share of the gap each frame but
            // never lands exactly, so the fade ends once alpha is within 0.02.
            while (Mathf.Abs(currentColor.a - destinationColor.a) > 0.02f)
            {
                currentColor = Color.Lerp(currentColor, destinationColor, fadeSpeed * Time.deltaTime);
                if (isUI)
                {
                    img.color = currentColor;
                }
                else
                {
                    sr.color = currentColor;
                }
                yield return null;
            }

            float nextAlpha;
            // A target nearer fadeToAlpha than the start alpha counts as the dim end, so the next
            // target is near the start alpha; otherwise it goes back near fadeToAlpha.
            if (Mathf.Abs(destinationColor.a - fadeToAlpha) <= Mathf.Abs(destinationColor.a - startAlpha))
            {
                nextAlpha = Mathf.Clamp(Random.Range(startAlpha - 0.05f, startAlpha + 0.05f), 0f, 1f);
            }
            else
            {
                nextAlpha = Mathf.Clamp(Random.Range(fadeToAlpha - 0.05f, fadeToAlpha + 0.05f), 0f, 1f);
            }
            // Starting from startColor keeps the original RGB, so only alpha changes between
            // targets.
            destinationColor = startColor;

            destinationColor.a = nextAlpha;
            fadeSpeed = Random.Range(minSpeed, maxSpeed);
            yield return null;
        }
    }
}
