/*
 * Cycles an object through numbered modes, showing a sprite for each mode and switching which
 * groups of platform objects are active. ChangeState advances the mode, updates the platforms at
 * once, then starts a short cooldown; Update swaps the sprite on the next frame once it sees the
 * mode changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningORB : MonoBehaviour
{
    /// <summary>
    /// 1-based mode, also used as modeSprites[state - 1], so state 1 shows element 0.
    /// </summary>
    public int state = 1;
    [SerializeField] private int numberOfStates;
    [SerializeField] private Sprite[] modeSprites;

    [Header("Platforms")]
    public GameObject[] redStuff;
    public GameObject[] blueStuff;
    public GameObject[] greenStuff;

    /// <summary>
    /// Set by ChangeState and cleared by RemoveCooldown, so repeated calls within that wait are
    /// ignored.
    /// </summary>
    bool cooldown = false;
    private SpriteRenderer sprite;
    /// <summary>
    /// Starts at 0, unequal to state, so the first Update assigns the initial sprite.
    /// </summary>
    private int lastState = 0;

    private void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (state != lastState)
        {
            sprite.sprite = modeSprites[state - 1];
            lastState = state;
        }
    }

    public void ChangeState()
    {
        if (!cooldown)
        {
            cooldown = true;
            StateNumberIncrement();
            FixPlatforms(state);
            StartCoroutine(RemoveCooldown());
        }
    }

    /// <summary>
    /// Cycles 1→2→1 for two states or 1→2→3→1 for three; any other numberOfStates leaves state
    /// unchanged.
    /// </summary>
    private void StateNumberIncrement()
    {
        if (numberOfStates == 2)
        {
            if (state == 1)
            {
                state = 2;
            }
            else if (state == 2)
            {
                state = 1;
            }
        }
        else if (numberOfStates == 3)
        {
            if (state == 1)
            {
                state = 2;
            }
            else if (state == 2)
            {
                state = 3;
            }
            else if (state == 3)
            {
                state = 1;
            }
        }
    }

    /// <summary>
    /// Mode 1 picks red, 2 blue, and any other value green; that pick is used only in the
    /// three-state branch.
    /// </summary>
    private void FixPlatforms(int listNumber)
    {
        GameObject[] currentPermaGone;

        if (listNumber == 1)
        {
            currentPermaGone = redStuff;
        }
        else if (listNumber == 2)
        {
            currentPermaGone = blueStuff;
        }
        else
        {
            currentPermaGone = greenStuff;
        }


        // These branches flip each object rather than set it, so groups stay opposite only if the
        // scene starts them that way.
        if (numberOfStates == 1)
        {
            foreach (GameObject thing in redStuff)
            {
                thing.SetActive(!thing.activeSelf);
            }
        }

        if (numberOfStates == 2)
        {
            foreach (GameObject thing in redStuff)
            {
                thing.SetActive(!thing.activeSelf);
            }
            foreach (GameObject thing in blueStuff)
            {
                thing.SetActive(!thing.activeSelf);
            }
        }

        // All groups are switched off first, then only the current one is switched on, e.g. state
        // 3 leaves just green active.
        if (numberOfStates == 3)
        {
            foreach (GameObject thing in redStuff)
            {
                thing.SetActive(false);
            }
            foreach (GameObject thing in blueStuff)
            {
                thing.SetActive(false);
            }
            foreach (GameObject thing in greenStuff)
            {
                thing.SetActive(false);
            }

            foreach (GameObject thing in currentPermaGone)
            {
                thing.SetActive(true);
            }
        }
    }

    IEnumerator RemoveCooldown()
    {
        yield return new WaitForSeconds(0.01f);
        cooldown = false;
    }
}
