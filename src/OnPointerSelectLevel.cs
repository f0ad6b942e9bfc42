/*
 * Makes hovering the pointer over this object select it in the scene's EventSystem, so mouse hover
 * and keyboard or controller navigation move the same selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnPointerSelectLevel : MonoBehaviour, IPointerEnterHandler
{
    private EventSystem eventSystem;    
    // Start is called before the first frame update
    void Start()
    {
        if (eventSystem == null)
            eventSystem = FindObjectOfType<EventSystem>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Herro!");
        eventSystem.SetSelectedGameObject(this.gameObject);
    }
}
