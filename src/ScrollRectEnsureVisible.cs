using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))] //gets the scrollrect component if there is one

public class ScrollRectEnsureVisible : MonoBehaviour
{
    /// <summary>
    /// Set in Start; Update assumes Start has already run before it reads this.
    /// </summary>
    private RectTransform scrollRectTransform;
    private RectTransform contentPanel;
    private RectTransform selectedRectTransform;
    private GameObject lastSelected;

    // Start is called before the first frame update
    void Start()
    {
        scrollRectTransform = GetComponent<RectTransform>(); //gets the rect transform
    }

    void Update()
    {
        // Content is fetched lazily on the first Update and cached; only direct children of it are
        // tracked below.
        if (contentPanel == null)
            contentPanel = GetComponent<ScrollRect>().content; //gets the scroll rect object and its viewport and content and assigns them

        GameObject currentSelected = EventSystem.current.currentSelectedGameObject; //sets the current selected game object in the event system
        if (currentSelected == null)
            return; //if there is no selected object, return

        if (currentSelected.transform.parent != contentPanel.transform)
            return; //if the selected object isn't in the content panel, return

        // The panel is moved once per new selection, so mouse scrolling is not overridden while
        // the same item stays selected.
        if (currentSelected == lastSelected)
            return; //check for if an object is selected after having a previous object selected

        selectedRectTransform = currentSelected.GetComponent<RectTransform>(); //gets the rect transform of the selected object
        // Aligns the selected item's top edge to the panel top minus half its height, e.g. item at
        // y -300 with height 40 gives anchored y 280.
        contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, -selectedRectTransform.localPosition.y - (selectedRectTransform.rect.height / 2)); //changes the position of the content panel to the selected object while putting the object
                                                                                                                                                                        //in the middle of the panel

        lastSelected = currentSelected; //gets the last selected object
    }
}
