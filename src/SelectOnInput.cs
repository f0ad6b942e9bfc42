using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selects a default object the first time directional input arrives, so keyboard or pad users get
/// a selection after a mouse click cleared it.
/// </summary>
public class SelectOnInput : MonoBehaviour //forces a single selector on a scroll rect
{
    [SerializeField] private EventSystem eventSystem; //search and get event system
    [SerializeField] private GameObject selectedObject; //the selector
    private StandaloneInputModule inputModule;
    private GameObject lastSelectedObject;
    private bool buttonSelected; //if the selector is on an object

    void OnEnable()
    {
        if (eventSystem == null)
            eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>(); //search for event system

        if (selectedObject != null)
            eventSystem.SetSelectedGameObject(selectedObject); //sets the current selected game object if there is one

        inputModule = eventSystem.gameObject.GetComponent<StandaloneInputModule>(); //get the standalone input module for pc
    }

    void Update()
    {
        // Uses raw axes so any nonzero stick or key input counts, with no smoothing delay.
        if (Input.GetAxisRaw(InputManager.Instance.horizontal) != 0 || Input.GetAxisRaw(InputManager.Instance.Vertical) != 0) //if buttons on left or right stick are pressed
        {
            // Only the first input after enabling forces the selection; later input navigates
            // normally until OnDisable resets the flag.
            if (!buttonSelected)
            {
                eventSystem.SetSelectedGameObject(selectedObject);
                buttonSelected = true;
            }
        }
    }

    void OnDisable()
    {
        buttonSelected = false; //sets to no object selected
    }

    /// <summary>
    /// Pair with ReEnableSelection; the stored object is restored only if one was selected here.
    /// </summary>
    public void DisableSelection()
    {
        lastSelectedObject = eventSystem.currentSelectedGameObject; //set to the selected object and save it
        eventSystem.SetSelectedGameObject(null); //de-select the object
    }

    public void ReEnableSelection()
    {
        if (lastSelectedObject != null)
            eventSystem.SetSelectedGameObject(lastSelectedObject); //sets the selection on the last selected object, to default selecting original object
    }
}
