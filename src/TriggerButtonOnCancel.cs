using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



//on back buttons
public class TriggerButtonOnCancel : MonoBehaviour
{

    /// <summary>
    /// Tracks that cancel was pressed, so the click fires on release and only once per press.
    /// </summary>
    private bool doOnce = false; //makes sure this only happens once
    private Button button;
    private StandaloneInputModule inputMod;

    void Start()
    {
        inputMod = FindObjectOfType<StandaloneInputModule>();  //standalone input module for pc
    }

    void OnEnable()
    {
        // Resetting here stops a press held while the object was disabled from firing on
        // re-enable.
        button = GetComponent<Button>();   //the button to trigger
        doOnce = false;
    }

    void Update()
    {
        // Compares the raw axis to exactly 1 and 0, so partial analog values neither arm nor fire.
        if (Input.GetAxisRaw(inputMod.cancelButton) == 1 && !doOnce) //when the cancel button is being held down
        {
            doOnce = true;
        }

        if (Input.GetAxisRaw(inputMod.cancelButton) == 0 && doOnce) //when the cancel button is lifted up, trigger the event
        {
            button.onClick.Invoke();
            doOnce = false;
        }
    }
}
