/*
 * Maps each game action to two key bindings and an axis binding, and answers per-frame button and
 * axis queries from them while the options panel is closed. Setup hands in the binding
 * dictionaries, which are kept by reference; the Set methods edit them in place, and SaveSettings
 * puts the same dictionaries into controlsSettings before saving. One instance persists across
 * scene loads and is reached through Instance. Update tracks whether stick or mouse was used last,
 * and the key-name methods pick display labels by detected controller type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Axis and button names read elsewhere; InputModuleSetter overwrites them with either the
    /// default or the PS4 names.
    /// </summary>
    public string horizontal = "Horizontal";
    public string Vertical = "Vertical";
    public string submit = "Submit";
    public string cancel = "Cancel";
    public string start = "Start";
    public string scrollAxis = "XboxScroll";

    /// <summary>
    /// Bindable actions; up and right are also the entries GetControllerAxis reads from the axis
    /// bindings.
    /// </summary>
    public enum ButtonNames
    {
        power1,
        power2,
        up,
        right,
        restartCheckpoint,
        restartSpeedrun
    }

    public enum ControllerType
    {
        none,
        unknown,
        multiple,
        xbox,
        ps4
    }

    /// <summary>
    /// The button queries read slots 0 and 1 of each array, so each needs at least two entries;
    /// GetKeyNameForButton treats slot 1 as the controller binding.
    /// </summary>
    private Dictionary<ButtonNames, KeyCode[]> buttonKeys;
    private Dictionary<ButtonNames, AxisData> buttonAxes;

    static InputManager instance;
    public static InputManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool controllerIsUsed;
    public bool controllerLastInputUsed;

    /// <summary>
    /// Labels for joystick buttons when a PS4-type controller is detected; the same KeyCode differs
    /// from the Xbox table, e.g. JoystickButton0 is [□] here and [A] there.
    /// </summary>
    [HideInInspector]
    public static Dictionary<KeyCode, string> keyCodeNamesPS4 = new Dictionary<KeyCode, string>
    {
        { KeyCode.JoystickButton0, "[□]" },
        { KeyCode.JoystickButton1, "[X]" },
        { KeyCode.JoystickButton2, "[○]" },
        { KeyCode.JoystickButton3, "[△]" },
        { KeyCode.JoystickButton4, "[L1]" },
        { KeyCode.JoystickButton5, "[R1]" },
        { KeyCode.JoystickButton6, "[L2]" },
        { KeyCode.JoystickButton7, "[R2]" },
        { KeyCode.JoystickButton8, "[Share]" },
        { KeyCode.JoystickButton9, "[Options]" },
        { KeyCode.JoystickButton10, "[R-Pad-press]" },
        { KeyCode.JoystickButton11, "[L-Pad-press]" },
        { KeyCode.JoystickButton12, "[PlayStation]" },
        { KeyCode.JoystickButton13, "[TouchScreen]" }
    };

    [HideInInspector]
    public static Dictionary<KeyCode, string> keyCodeNamesXbox = new Dictionary<KeyCode, string>
    {
        { KeyCode.JoystickButton0, "[A]" },
        { KeyCode.JoystickButton1, "[B]" },
        { KeyCode.JoystickButton2, "[X]" },
        { KeyCode.JoystickButton3, "[Y]" },
        { KeyCode.JoystickButton4, "[LB]" },
        { KeyCode.JoystickButton5, "[RB]" },
        { KeyCode.JoystickButton6, "[Back]" },
        { KeyCode.JoystickButton7, "[Start]" },
        { KeyCode.JoystickButton8, "[R-Pad-press]" },
        { KeyCode.JoystickButton9, "[L-Pad-press]" }
    };

    /// <summary>
    /// GetKeyNameForButton appends " Label" to these texts and shows the localized result.
    /// </summary>
    [HideInInspector]
    public static Dictionary<KeyCode, string> keyCodesNamesPC = new Dictionary<KeyCode, string>
    {
        { KeyCode.Mouse0, "Left Mouse" },
        { KeyCode.Mouse1, "Right Mouse" },
        { KeyCode.Mouse2, "Middle Mouse" }
    };

    /// <summary>
    /// An unbound slot (KeyCode.None) shows as an empty string; this table is checked before any
    /// other.
    /// </summary>
    [HideInInspector]
    public static Dictionary<KeyCode, string> keyCodesNamesGeneric = new Dictionary<KeyCode, string>
    {
        { KeyCode.None, "" }
    };

    [HideInInspector]
    public static Dictionary<ButtonNames, string> buttonNamesLocalization = new Dictionary<ButtonNames, string>()
    {
        {ButtonNames.power1, "Power 1 Label" },
        {ButtonNames.power2, "Power 2 Label" },
        {ButtonNames.restartCheckpoint, "Restart Checkpoint Label" },
        {ButtonNames.restartSpeedrun, "Restart Speedrun Label" },
        {ButtonNames.up, "Up Label" },
        {ButtonNames.right, "Right Label" }
    };

    /// <summary>
    /// Keeps the first instance and destroys the GameObject of any later one. The second check
    /// destroys this GameObject whenever more than one InputManager is found.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(this);

        if (FindObjectsOfType(GetType()).Length > 1)
            Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// The dictionaries are stored, not copied, so the Set methods also change the caller's
    /// dictionaries. Every query reads them, so Setup must run before any of them.
    /// </summary>
    public void Setup(Dictionary<ButtonNames, KeyCode[]> buttonKeys, Dictionary<ButtonNames, AxisData> buttonAxes)
    {
        this.buttonKeys = buttonKeys;
        this.buttonAxes = buttonAxes;
    }

    // Update is called once per frame
    void Update()
    {
        // controllerIsUsed follows the stick each frame, while controllerLastInputUsed stays true
        // after stick input until the mouse moves.
        if (CarryoverInfo.Instance.hasStarted)
        {
            if(GetControllerAxis() != Vector2.zero)
            {
                controllerIsUsed = true;
                controllerLastInputUsed = true;                
            }
            else
            {
                controllerIsUsed = false;
            }
            
            if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
            {
                controllerLastInputUsed = false;
            }
        }
    }

    /// <summary>
    /// Returns on the first joystick name whose length is 19 (ps4) or 33 (xbox). Otherwise it
    /// counts entries: more than one gives multiple, none gives none, exactly one gives unknown.
    /// </summary>
    public ControllerType CheckForPopularControllers()
    {   
        string[] names = Input.GetJoystickNames();
        for (int x = 0; x < names.Length; x++)
        {
            if(names[x].Length == 19)
                return ControllerType.ps4;

            if (names[x].Length == 33)
                return ControllerType.xbox;
        }
        if (names.Length > 1)
            return ControllerType.multiple;
        else if (names.Length == 0)
            return ControllerType.none;
        else 
            return ControllerType.unknown;
    }

    /// <summary>
    /// Lists actions that have key bindings (fromKeys true) or axis bindings, in the dictionary's
    /// enumeration order.
    /// </summary>
    public ButtonNames[] GetButtonNames(bool fromKeys)
    {
        ButtonNames[] buttonNames;
        if (fromKeys)
        {
            buttonNames = new ButtonNames[buttonKeys.Count];
            int i = 0;
            foreach (ButtonNames buttonName in buttonKeys.Keys)
            {
                buttonNames[i] = buttonName;
                i++;
            }
        }
        else
        {
            buttonNames = new ButtonNames[buttonAxes.Count];
            int i = 0;
            foreach (ButtonNames buttonName in buttonAxes.Keys)
            {
                buttonNames[i] = buttonName;
                i++;
            }
        }
        return buttonNames;
    }

    /// <summary>
    /// Order: unbound gives an empty string; slot 1 with an Xbox or PS4 controller uses that table;
    /// a mouse button uses localization; otherwise the KeyCode name. Example: KeyCode.Mouse1 looks
    /// up "Right Mouse Label", KeyCode.Space becomes "Space".
    /// </summary>
    public string GetKeyNameForButton(ButtonNames buttonName, int index)
    {
        if (!buttonKeys.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::GetButtonDown -- No button named: " + buttonName);
            return "error";
        }
        if (keyCodesNamesGeneric.ContainsKey(buttonKeys[buttonName][index]))
            return keyCodesNamesGeneric[buttonKeys[buttonName][index]];
        // Only slot 1 gets controller labels; slot 0 falls through to the PC and plain names.
        if (index == 1)
        { 
            switch (CheckForPopularControllers())
            {
                case ControllerType.xbox:
                    if (keyCodeNamesXbox.ContainsKey(buttonKeys[buttonName][index]))
                        return keyCodeNamesXbox[buttonKeys[buttonName][index]];
                    break;
                case ControllerType.ps4:
                    if (keyCodeNamesPS4.ContainsKey(buttonKeys[buttonName][index]))
                        return keyCodeNamesPS4[buttonKeys[buttonName][index]];
                    break;
                default:
                    break;
            }
        }
        if(keyCodesNamesPC.ContainsKey(buttonKeys[buttonName][index]))
        {
            return CarryoverInfo.Instance.localizationData.localization[keyCodesNamesPC[buttonKeys[buttonName][index]] + " Label"];
        }
        return buttonKeys[buttonName][index].ToString();
    }
    public KeyCode GetKeyCodeForButton(ButtonNames buttonName, int index)
    {
        if (!buttonKeys.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::GetButtonDown -- No button named: " + buttonName);
            return KeyCode.E;
        }
        return buttonKeys[buttonName][index];
    }

    /// <summary>
    /// Example: axis "Axis4" marked inverted gives "Axis4-" with withAccent and "Axis4" without; a
    /// non-inverted axis gets "+".
    /// </summary>
    public string GetAxisNameForButton(ButtonNames buttonName, bool withAccent)
    {
        if (!buttonAxes.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::GetButtonDown -- No button named: " + buttonName);
            return "error";
        }
        return buttonAxes[buttonName].axisName.ToString() + (withAccent? buttonAxes[buttonName].inverted? "-" : "+" :"");
    }

    /// <summary>
    /// Overwrites one slot of the existing array in place; index must lie within the array.
    /// </summary>
    public void SetButtonForKey(ButtonNames buttonName, KeyCode keycode, int index)
    {
        if (!buttonKeys.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::GetButtonDown -- No button named: " + buttonName);
            return;
        }
            buttonKeys[buttonName][index] = keycode;
    }

    /// <summary>
    /// Replaces the action's AxisData with a new object; an action not already present is not
    /// added.
    /// </summary>
    public void SetButtonForAxis(ButtonNames buttonName, string axisName, bool inverted)
    {
        if (!buttonAxes.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::Axis-- No axis named: " + buttonName);
            return;
        }
        buttonAxes[buttonName] = new AxisData(axisName, inverted);
    }

    public bool GetButtonDown(ButtonNames buttonName)
    {
        if(!buttonKeys.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::GetButtonDown -- No button named: " + buttonName);
            return false;
        }

        // While the options panel is open, this and the other queries report false or zero.
        if (!CarryoverInfo.Instance.optionsPanelOpen)
        {
            if (Input.GetKeyDown(buttonKeys[buttonName][0]))
            {
                return true;
            }
            if (Input.GetKeyDown(buttonKeys[buttonName][1]))
            {
                return true;
            }
        }

        return false;
    }

    public bool GetButtonUp(ButtonNames buttonName)
    {
        if (!buttonKeys.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::GetButtonDown -- No button named: " + buttonName);
            return false;
        }

        if (!CarryoverInfo.Instance.optionsPanelOpen)
        {
            if (Input.GetKeyUp(buttonKeys[buttonName][0]))
            {
                return true;
            }
            if (Input.GetKeyUp(buttonKeys[buttonName][1]))
            {
                return true;
            }
        }

        return false;
    }

    public bool GetButton(ButtonNames buttonName)
    {
        if (!buttonKeys.ContainsKey(buttonName))
        {
            Debug.Log("InputManager::GetButtonDown -- No button named: " + buttonName);
            return false;
        }

        if (!CarryoverInfo.Instance.optionsPanelOpen)
        {
            if (Input.GetKey(buttonKeys[buttonName][0]))
            {
                return true;
            }
            if (Input.GetKey(buttonKeys[buttonName][1]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Needs axis bindings for right and up. The result is normalized, so non-zero input has length
    /// 1: (0.3, 0) becomes (1, 0), (1, 1) about (0.71, 0.71); zero stays zero.
    /// </summary>
    public Vector2 GetControllerAxis()
    {
        if (!CarryoverInfo.Instance.optionsPanelOpen)
        {
            float x = Input.GetAxis(buttonAxes[ButtonNames.right].axisName);
            if (buttonAxes[ButtonNames.right].inverted)
                x *= -1;
            float y = Input.GetAxis(buttonAxes[ButtonNames.up].axisName);
            if (buttonAxes[ButtonNames.up].inverted)
                y *= -1;
            return new Vector2(x, y).normalized;
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Checks AxisX, AxisY and Axis3 through Axis9 by name, whatever the bindings are.
    /// </summary>
    public bool AnyAxisInput()
    {
        if (!CarryoverInfo.Instance.optionsPanelOpen)
        {
            if (Input.GetAxis("AxisX") != 0)
                return true;

            if (Input.GetAxis("AxisY") != 0)
                return true;

            for (int i = 3; i < 10; i++)
            {
                if (Input.GetAxis("Axis" + i) != 0)
                    return true;
            }

            return false;
        }
        return false;
    }

    /// <summary>
    /// Hands over the same dictionaries, so later edits through the Set methods also change the
    /// objects held by controlsSettings.
    /// </summary>
    public void SaveSettings()
    {
        CarryoverInfo.Instance.controlsSettings.buttonKeys = buttonKeys;
        CarryoverInfo.Instance.controlsSettings.buttonAxes = buttonAxes;
        CarryoverInfo.Instance.SaveSettings();
    }
}


/// <summary>
/// One axis binding; GetControllerAxis negates the value read from axisName when inverted is true.
/// </summary>
[System.Serializable]
public class AxisData
{
    public string axisName;
    public bool inverted;

    public AxisData()
    {
    }

    public AxisData(string axisName, bool inverted)
    {
        this.axisName = axisName;
        this.inverted = inverted;
    }
}
