/*
 * A floor button that fires when the player steps on it. It plays a press sound, releases a
 * MovePlatform, turns on a set of waterfalls and hides itself, then runs a timed sequence over
 * four more waterfalls. Update shows sprite 1 while isDown and sprite 0 otherwise.
 * OnTriggerEnter2D calls ActivateButton before setting isDown, so the activation only runs on the
 * first touch.
 */
using System.Collections;
using UnityEngine;

public class Level5PlatformWaterfall : MonoBehaviour
{
    public Sprite[] sprites;
    private SpriteRenderer render;

    public GameObject[] waterfallsToLoop;
    public GameObject[] waterFallsToTurnOn;
    public GameObject platformObject;

    public bool isDown;
    public bool stop;

    void Start()
    {
        render = gameObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isDown)
        {
            render.sprite = sprites[1];
        }
        else
        {
            render.sprite = sprites[0];
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Debug.Log("Activated");
            ActivateButton();
            isDown = true;
        }
    }

    /// <summary>
    /// The isDown guard relies on OnTriggerEnter2D setting isDown only after this method has run.
    /// </summary>
    public void ActivateButton()
    {
        if (!isDown)
        {
            CarryoverInfo.Instance.audioManager.Play("ButtonPressed", Random.Range(0.9f, 1.1f));
            
            platformObject.GetComponent<MovePlatform>().wait = false;
            foreach (var waterFall in waterFallsToTurnOn)
            {
                waterFall.SetActive(true);
            }
            // The collider and renderer are turned off instead of the object, so the WaterLoop
            // coroutine on this object keeps running.
            GetComponent<PolygonCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            StartCoroutine(WaterLoop(1f));
        }
    }

    /// <summary>
    /// With waitTime 1, after 1 s each of three rounds flashes waterfalls 0 to 3 for 1/3 s apiece
    /// with 1 s gaps and 1.5 s after the last, about 5.8 s a round. Then all four switch on 1 s
    /// apart and stay on, so at least four entries are needed.
    /// </summary>
    IEnumerator WaterLoop(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < 3; i++)
        {
            waterfallsToLoop[0].SetActive(true);
            yield return new WaitForSeconds(waitTime / 3);
            waterfallsToLoop[0].SetActive(false);
            yield return new WaitForSeconds(waitTime);
            waterfallsToLoop[1].SetActive(true);
            yield return new WaitForSeconds(waitTime / 3);
            waterfallsToLoop[1].SetActive(false);
            yield return new WaitForSeconds(waitTime);
            waterfallsToLoop[2].SetActive(true);
            yield return new WaitForSeconds(waitTime / 3);
            waterfallsToLoop[2].SetActive(false);
            yield return new WaitForSeconds(waitTime);
            waterfallsToLoop[3].SetActive(true);
            yield return new WaitForSeconds(waitTime / 3);
            waterfallsToLoop[3].SetActive(false);
            yield return new WaitForSeconds(waitTime + .5f);
        }
        waterfallsToLoop[0].SetActive(true);
        yield return new WaitForSeconds(waitTime);
        waterfallsToLoop[1].SetActive(true);
        yield return new WaitForSeconds(waitTime);
        waterfallsToLoop[2].SetActive(true);
        yield return new WaitForSeconds(waitTime);
        waterfallsToLoop[3].SetActive(true);
        yield return new WaitForSeconds(waitTime);
    }
}
