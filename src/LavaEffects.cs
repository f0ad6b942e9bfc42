/*
 * Fits a lava strip's child light, sound path, splash sprites and heat particles to the serialized
 * width, then keeps the splashes playing. Start clones the "lavaSplash" child once per four units
 * of width and starts one coroutine per clone. Each coroutine touches only its own index in the
 * four parallel arrays, and that index is filled before the coroutine starts. Heat distortion
 * follows the shared graphics setting.
 */
using DigitalRuby.LightningBolt;
using System.Collections;
using UnityEngine;

public class LavaEffects : MonoBehaviour
{
    [SerializeField]
    private Vector2 size;

    private GameObject lavaSplashObj;
    private GameObject[] lavaSplashObjInst;
    private Animator[] lavaSplashAnimator;
    private Vector3[] lavaSplashPosition;
    private SpriteRenderer[] lavaSplashRenderer;

    private ParticleSystem heatSystem;
    private ParticleSystem.ShapeModule heatSystemShapeModule;
    private ParticleSystem.EmissionModule heatSystemEmissionModule;

    // Start is called before the first frame update
    void Start()
    {
        transform.Find("Light").localScale = new Vector3(size.x, 1, 1);
        lavaSplashObj = transform.Find("lavaSplash").gameObject;
        SoundFollow soundFollow = transform.Find("Sound").GetComponent<SoundFollow>();
        soundFollow.waypoints = new Vector2[2];
        // Waypoints sit half a unit in from each end of the strip, converted to world space: a
        // width of 8 gives local x of -3.5 and 3.5.
        soundFollow.waypoints[0] = transform.TransformPoint(new Vector2(-((size.x-1) / 2),0));
        soundFollow.waypoints[1] = transform.TransformPoint(new Vector2((size.x - 1) / 2, 0));

        // One splash per started four units: a width of 8 gives 2 and a width of 9 gives 3.
        int splashCount = Mathf.CeilToInt(size.x / 4f);
        lavaSplashObjInst = new GameObject[splashCount];
        lavaSplashAnimator = new Animator[splashCount];
        lavaSplashPosition = new Vector3[splashCount];
        lavaSplashRenderer = new SpriteRenderer[splashCount];

        for (int i = 0; i < lavaSplashObjInst.Length; i++)
        {
            lavaSplashObjInst[i] = Instantiate(lavaSplashObj, transform);
            lavaSplashAnimator[i] = lavaSplashObjInst[i].GetComponent<Animator>();
            lavaSplashPosition[i] = lavaSplashObjInst[i].transform.localPosition;
            lavaSplashRenderer[i] = lavaSplashObjInst[i].GetComponent<SpriteRenderer>();

            StartCoroutine(IE_SplashWithLava(i));
        }
        // The template is hidden only after the loop, so the clones made from it stay active.
        lavaSplashObj.SetActive(false);

        heatSystem = transform.Find("Heat Distortion System").GetComponent<ParticleSystem>();

        if (CarryoverInfo.Instance.graphicsSettings.heatWaves)
        {
            heatSystemShapeModule = heatSystem.shape;
            // Lowers the emitter by a quarter unit and stretches its shape 0.1 past each end of
            // the strip.
            heatSystem.transform.position = new Vector3(heatSystem.transform.position.x, heatSystem.transform.position.y - 0.25f
            , heatSystem.transform.position.z);
            heatSystemShapeModule.scale = new Vector3(size.x + 0.2f, 0, 2);

            heatSystemEmissionModule = heatSystem.emission;
            // Ten particles per second per unit of width, so a width of 8 gives 80.
            heatSystemEmissionModule.rateOverTime = size.x * 2 * 5;
        }
        else
        {
            heatSystem.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private IEnumerator IE_SplashWithLava(int arrayIndex)
    {
        // Each pass waits 1.5 to 3.2 seconds, moves the clone to a random x at least 0.4 in from
        // either edge, flips it at random and fires its animation. It then starts a fresh
        // coroutine for the same index, so every clone keeps splashing.
        yield return new WaitForSeconds(Random.Range(1.5f, 3.2f));
        lavaSplashPosition[arrayIndex].x = Random.Range(-size.x / 2  + 0.4f,  size.x / 2 - 0.4f);
        lavaSplashRenderer[arrayIndex].flipX = Random.value < 0.5;
        lavaSplashObjInst[arrayIndex].transform.localPosition = lavaSplashPosition[arrayIndex];
        lavaSplashAnimator[arrayIndex].SetTrigger("play");

        StartCoroutine(IE_SplashWithLava(arrayIndex));
    }
}
