/*
 * Keeps the scene's StandaloneInputModule and InputManager's axis and button names matched to the
 * connected controller: a PS4-type controller gets the PS4 names, anything else the defaults. It
 * re-checks at start, on each re-enable after start, and every 60th frame, about once a second at
 * 60 frames per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputModuleSetter : MonoBehaviour
{
    StandaloneInputModule inputMod;
    bool hasStarted;

    private void OnEnable()
    {
        inputMod = FindObjectOfType<StandaloneInputModule>();
        // OnEnable runs before Start on first activation, so this guard leaves that first call to
        // Start, after inputMod has been found.
        if (hasStarted)
        { 
            SetInputModule(); 
        }
    }

    void Start()
    {
        hasStarted = true;   
        SetInputModule();
    }

    void Update()
    {
        if (Time.frameCount % 60 == 0)
        {
            SetInputModule();
        }
    }

    void SetInputModule()
    {
        InputManager.ControllerType controllerType = InputManager.Instance.CheckForPopularControllers();
        if(controllerType == InputManager.ControllerType.ps4)
        {
            InputManager.Instance.scrollAxis = "PS4Scroll";
            InputManager.Instance.start = "PS4Start";
            inputMod.horizontalAxis = InputManager.Instance.horizontal = "PS4Horizontal";
            inputMod.verticalAxis = InputManager.Instance.Vertical = "PS4Vertical";
            inputMod.submitButton = InputManager.Instance.submit = "PS4Submit";
            inputMod.cancelButton = InputManager.Instance.cancel = "PS4Cancel";
        }
        else
        {
            InputManager.Instance.scrollAxis = "XboxScroll";
            InputManager.Instance.start = "Start";
            inputMod.horizontalAxis = InputManager.Instance.horizontal = "Horizontal";
            inputMod.verticalAxis = InputManager.Instance.Vertical = "Vertical";
            inputMod.submitButton = InputManager.Instance.submit = "Submit";
            inputMod.cancelButton = InputManager.Instance.cancel = "Cancel";
        }
    }
}
