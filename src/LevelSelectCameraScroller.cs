/*
 * Moves the level-select camera between four world screens stacked 30 units apart vertically,
 * driven by number keys, the mouse wheel or the scroll axis. Every move goes through
 * ScrollToWorld, which checks the range and unlock progress, picks the level button to select and
 * toggles the glitch effect for world 4. It then either teleports the camera or starts
 * MoveOverSeconds. That coroutine sets isScrolling, which makes Update ignore input until the
 * slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems; 

public class LevelSelectCameraScroller : MonoBehaviour
{
    public Camera camera;
    public UpdateLevelSelect updateLevelSelect;
    /// <summary>
    /// World the camera is at or moving to; it is updated before the slide starts.
    /// </summary>
    private int currentWorld;
    private bool isScrolling = false;
    private EventSystem eventSystem;
    [SerializeField]
    private GameObject level11;
    [SerializeField]
    private GameObject level12;
    [SerializeField]
    private GameObject level22;
    [SerializeField]
    private GameObject level23;
    [SerializeField]
    private GameObject level31;
    [SerializeField]
    private GameObject levelS1;

    private GlitchEffect glitchEffect;

    void Start()
    {
        if (camera == null)
            camera = Camera.main;

        glitchEffect = camera.GetComponent<GlitchEffect>();
        glitchEffect.enabled = false;

        if (eventSystem == null)
            eventSystem = FindObjectOfType<EventSystem>();

        // Because currentWorld starts at 1, a start world of 1 makes ScrollToWorld return at once,
        // and the camera keeps its scene position.
        currentWorld = 1;

        int newWorld = 1;
        int levelNum = CarryoverInfo.Instance.furthestLevel;
        // After the game is won, or when furthestLevel is past maxLevel, the screen opens on the
        // level last played instead.
        if(CarryoverInfo.Instance.wonGame || CarryoverInfo.Instance.furthestLevel > CarryoverInfo.Instance.maxLevel)
        {
            levelNum = CarryoverInfo.Instance.currentLevel;
        }

        // Levels 1 to 11 open world 1, 12 to 22 open world 2, and 23 and above open world 3; world
        // 4 is never chosen here.
        if (levelNum > 11 && levelNum <= 22)
            newWorld = 2;
        else if (levelNum > 22)
            newWorld = 3;
        ScrollToWorld(newWorld, false, true);
    }
    // Update is called once per frame
    void Update()
    {

        //keyboard 1-4
        if (!isScrolling)
        {
            // Number keys jump to a world and select a level button in it.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                ScrollToWorld(1, true);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                ScrollToWorld(2, true);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                ScrollToWorld(3, true);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                ScrollToWorld(4, true);
            }

            //mouse
            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                // Wheel up goes back one world without moving the selection, and a negative scroll
                // axis does the same with selection. The else-if chain handles at most one of
                // these per frame, with the wheel checked before the axis.
                ScrollToWorld(currentWorld - 1);
            }
            else if (Input.GetAxis(InputManager.Instance.scrollAxis) < 0)
            {
                ScrollToWorld(currentWorld - 1, true);
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                ScrollToWorld(currentWorld + 1);
            }
            else if (Input.GetAxis(InputManager.Instance.scrollAxis) > 0)
            {
                ScrollToWorld(currentWorld + 1, true);
            }
        }
        
    }

    public void ScrollToWorld(int worldNum)
    {
        ScrollToWorld(worldNum, false);
    }

    public void ScrollToWorld(int worldNum, bool setSelected)
    {
        ScrollToWorld(worldNum, setSelected, false);
    }

    public void ScrollToWorld(int worldNum, bool setSelected, bool tpCam)
    {
        // Out-of-range numbers are ignored, including 0 from scrolling back at world 1 and 5 from
        // scrolling forward at world 4.
        if (worldNum > 4 || worldNum < 1)
        {
            return;
        }

        if (currentWorld == worldNum)
        {
            return;
        }

        // A world unlocks once furthestLevel reaches the number of levels before it: world 2 needs
        // 11, world 3 needs 22 and world 4 needs 33, unless UnlockAllLevels is set.
        if (!updateLevelSelect.UnlockAllLevels && CarryoverInfo.Instance.furthestLevel < (worldNum - 1) * 11)
        {
            return;
        }

        float yTarget = 0;

        switch (worldNum)
        {
            case 1:                
                if(setSelected)
                {
                    eventSystem.SetSelectedGameObject(level11);
                }

                yTarget = 0;
                glitchEffect.enabled = false;
                break;   

            case 2:
                if (setSelected)
                {
                    // The selected button depends on the world the move comes from; coming to
                    // world 2 from world 4 selects nothing.
                    if (currentWorld == 1)
                    {                        
                        eventSystem.SetSelectedGameObject(level12);
                    }
                    else if(currentWorld == 3)
                    {
                        eventSystem.SetSelectedGameObject(level22);
                    }
                }

                yTarget = -30;
                glitchEffect.enabled = false;
                break;

            case 3:
                if (setSelected)
                {
                    if (currentWorld == 2)
                    {
                        eventSystem.SetSelectedGameObject(level23);
                    }
                    else if (currentWorld == 4)
                    {
                        eventSystem.SetSelectedGameObject(level31);
                    }
                }

                yTarget = -60;
                glitchEffect.enabled = false;
                break;

            case 4:
                if (setSelected)
                {                    
                    eventSystem.SetSelectedGameObject(levelS1);
                }

                yTarget = -90;
                // Only world 4 shows the glitch effect; every other case turns it off.
                glitchEffect.enabled = true;
                break;
        }

        currentWorld = worldNum;

        // Teleport sets the y position directly and skips the coroutine.
        if(tpCam)
        {
            camera.transform.position = new Vector3(camera.transform.position.x, yTarget, camera.transform.position.z);
            return;
        }


        StartCoroutine(MoveOverSeconds(camera.gameObject, new Vector3(camera.transform.position.x, yTarget, camera.transform.position.z), 1.0f));

        
    }

    /// <summary>
    /// Moves objectToMove linearly from its current position to end over the given seconds, then
    /// snaps it onto end so the last partial step never leaves it short.
    /// </summary>
    public IEnumerator MoveOverSeconds(GameObject objectToMove, Vector3 end, float seconds)
    {
        isScrolling = true;
        float elapsedTime = 0;
        Vector3 startingPos = objectToMove.transform.position;
        while (elapsedTime < seconds)
        {
            objectToMove.transform.position = Vector3.Lerp(startingPos, end, (elapsedTime / seconds));
            // Unscaled time keeps the slide moving even when Time.timeScale is 0.
            elapsedTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        objectToMove.transform.position = end;
        isScrolling = false;
    }
}
