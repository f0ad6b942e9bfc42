/*
 * Drives falling-platform hazards. Each public method starts a coroutine that shows a platform's
 * indicator object, taken from its PlatformIndi component, waits, then clears that MovePlatform's
 * wait flag. Two ordered arrays act as the left and right sides, and two more hold the random-drop
 * groups, chosen by a bool. Camera shakes come from the CamShakeSimple found on the Player-tagged
 * object in Start, so the shaking methods need Start to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MakePlatformsFall : MonoBehaviour
{
    public MovePlatform[] platformsInOrder;
    public MovePlatform[] platformsTwo;
    public MovePlatform[] randomPlatforms;
    public MovePlatform[] randomPlatforms2;
    private MovePlatform tempPlatform;
    private CamShakeSimple ralph;


    // Start is called before the first frame update
    void Start()
    {
        ralph = GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>();
    }

    public void DropRandomPlatform(bool left)
    {
        StartCoroutine(RandomPlatforms(left));
    }

    /// <summary>
    /// Walks one array slot per step. A filled slot takes a 0.3 s indicator warning plus 0.1 s, and
    /// a null slot waits the same 0.4 s, so null entries act as gaps that keep the timing of later
    /// drops. With five slots, the last drop comes 0.4 × 4 + 0.3 = 1.9 s after the start.
    /// </summary>
    private IEnumerator RandomPlatforms(bool left)
    {
        if (!left)
        {
            for (int i = 0; i < randomPlatforms2.Length; i++)
            {
                if (randomPlatforms2[i] != null)
                {
                    randomPlatforms2[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);
                    yield return new WaitForSeconds(0.3f);

                    randomPlatforms2[i].wait = false;
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    yield return new WaitForSeconds(0.4f);
                }
            }
        }
        else
        {
            for (int i = 0; i < randomPlatforms.Length; i++)
            {
                if (randomPlatforms[i] != null)
                {
                    randomPlatforms[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);
                    yield return new WaitForSeconds(0.3f);
                    randomPlatforms[i].wait = false;
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    yield return new WaitForSeconds(0.4f);
                }
            }
        }
    }
    public void DropToMiddle()
    {
        StartCoroutine(MiddleDrop());
    }
    /// <summary>
    /// Drops the first three slots of both side arrays in pairs, so each array needs at least three
    /// entries. Pair i falls at 0.3 + 1.3 × i seconds, that is at 0.3, 1.6 and 2.9 s.
    /// </summary>
    private IEnumerator MiddleDrop()
    {
        for (int i = 0; i < 3; i++)
        {
            platformsTwo[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);
            platformsInOrder[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            platformsTwo[i].wait = false;
            platformsInOrder[i].wait = false;
            yield return new WaitForSeconds(1f);
        }
    }

    public void DisablePlatforms()
    {
        for (int i = 0; i < platformsInOrder.Length - 1; i++)
        {
            platformsInOrder[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < platformsTwo.Length - 1; i++)
        {
            platformsTwo[i].gameObject.SetActive(false);
        }
    }

    public void SideDrop(bool leftSide)
    {
       StartCoroutine(IE_SideDrop(leftSide));
    }

    /// <summary>
    /// Unlike DropPlatforms, this shows the chosen side's indicators together in one frame and
    /// releases them together one second later.
    /// </summary>
    private IEnumerator IE_SideDrop(bool leftSide)
    {
        ralph.DoShake(15, false);
        yield return new WaitForSeconds(0.3f);


        if (leftSide)
        {
            for (int i = 0; i < platformsInOrder.Length - 1; i++)
            {
                platformsInOrder[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);

            }
            yield return new WaitForSeconds(1f);
            for (int i = 0; i < platformsInOrder.Length - 1; i++) platformsInOrder[i].wait = false;
        }
        else
        {
            for (int i = 0; i < platformsTwo.Length - 1; i++)
            {
                platformsTwo[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);
            }

            yield return new WaitForSeconds(1f);

            for (int i = 0; i < platformsTwo.Length - 1; i++) platformsTwo[i].wait = false;
        }
    }
    public void DropPlatforms(bool leftSide, bool removeBigRumble)
    {
        StartCoroutine(StartSeq(leftSide, removeBigRumble));
    }

    /// <summary>
    /// With removeBigRumble false, this shakes at strength 15 at the start and at strength 5 before
    /// each platform. Platforms drop one by one, 1.3 s apart, the first 1.3 s after the call, so on
    /// a four-platform side the last drop comes at 5.2 s.
    /// </summary>
    private IEnumerator StartSeq(bool leftSide, bool removeBigRumble)
    {
        if (!removeBigRumble) ralph.DoShake(15, false);

        yield return new WaitForSeconds(1f);

        if (leftSide)
        {
            for (int i = 0; i < platformsInOrder.Length; i++)
            {
                if(!removeBigRumble)ralph.DoShake(5, false);

                platformsInOrder[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);
                yield return new WaitForSeconds(0.3f);

                platformsInOrder[i].wait = false;
                yield return new WaitForSeconds(1f);
            }
        }
        else
        {
            for (int i = 0; i < platformsTwo.Length; i++)
            {
                if (!removeBigRumble) ralph.DoShake(5, false);

                platformsTwo[i].gameObject.GetComponent<PlatformIndi>().indicator.SetActive(true);
                yield return new WaitForSeconds(0.3f);

                platformsTwo[i].wait = false;
                yield return new WaitForSeconds(1f);
            }
        }
    }

}
