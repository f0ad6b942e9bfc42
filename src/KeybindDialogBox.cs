/*
 * Builds a controls-menu list with one row per rebindable input and lets the player rebind a row's
 * keyboard or controller column by clicking it and then pressing a key or moving a stick. OnEnable
 * fills the rows from InputManager and records each row's two labels in buttonToLabel. A click
 * calls StartRebindFor, which stores what is being rebound and shows the popup. Update then waits
 * for the next input, writes it to InputManager, refreshes the label and closes the popup.
 * RestoreDefaults pushes fixed bindings through the same labels, and SaveSettings hands the
 * bindings to InputManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeybindDialogBox : MonoBehaviour
{
    public GameObject keyItemPrefab;
    public GameObject keyList;

    [SerializeField]
    private GameObject rebindingPopup;

    private InputManager.ButtonNames buttonToRebind;
    /// <summary>
    /// Column being rebound: 0 is keyboard and 1 is controller. 2 means no rebind is waiting, so
    /// Update ignores input until StartRebindFor sets 0 or 1.
    /// </summary>
    private int isRebindingKeyIndex = 2;
    private bool isRebindingForAxis = false;

    /// <summary>
    /// Maps each input name to its row's labels, keyboard at index 0 and controller at index 1, so
    /// a binding change can rewrite the right text without searching the hierarchy.
    /// </summary>
    private Dictionary<InputManager.ButtonNames, Text[]> buttonToLabel;
    /// <summary>
    /// True from the start of a rebind until the submit axis is next read as 0.
    /// </summary>
    private bool startedRebindingButtonDown = false;

    /// <summary>
    /// Record whether the rows were already instantiated, so later enables reuse the existing
    /// children instead of adding more.
    /// </summary>
    private bool doneOnceButtons = false;
    private bool doneOnceAxis = false;

    void OnEnable()
    {
        // Rebuilt on every enable so the Add calls below never meet keys left from an earlier
        // enable.
        buttonToLabel = new Dictionary<InputManager.ButtonNames, Text[]>();

        //for each button
        InputManager.ButtonNames[] buttons = InputManager.Instance.GetButtonNames(true);
        for (int a = 0; a < buttons.Length; ++a)
        {
            InputManager.ButtonNames keyFeature = buttons[a];

            GameObject go;
            if (!doneOnceButtons)
            {
                go = Instantiate(keyItemPrefab, keyList.transform);
            }
            else
            {
                // Reuse assumes child a is still the row made for buttons[a], so the order and
                // count returned by GetButtonNames must not change between enables.
                go = keyList.transform.GetChild(a).gameObject;
            }
            
            //set keyItem name to keyFeature
            go.transform.Find("ButtonName").GetComponent<Text>().text = CarryoverInfo.Instance.localizationData.localization[InputManager.buttonNamesLocalization[keyFeature]];

            //set buttons to current values in inputManager (both for controller and keyboard)
            Text keyText1 = go.transform.Find("KeyboardButton/KeyName").GetComponent<Text>();
            keyText1.text = InputManager.Instance.GetKeyNameForButton(keyFeature, 0);

            Text keyText2 = go.transform.Find("ControllerButton/KeyName").GetComponent<Text>();
            keyText2.text = InputManager.Instance.GetKeyNameForButton(keyFeature, 1);

            buttonToLabel.Add(keyFeature, new Text[] { keyText1, keyText2 });

            //on button clicks, set some value so that the next keyevent is reserved for rebinding
            Button buttonBtn = go.transform.Find("KeyboardButton").GetComponent<Button>();
            Button controllerBtn = go.transform.Find("ControllerButton").GetComponent<Button>();

            // Clearing first keeps a reused row from gaining one more handler per enable, which
            // would start the rebind several times per click.
            buttonBtn.onClick.RemoveAllListeners();
            // keyFeature is declared inside the loop, so each lambda captures its own row's name
            // and not the last one.
            buttonBtn.onClick.AddListener(() =>
            {
                StartRebindFor(keyFeature, 0, false);
            });
            controllerBtn.onClick.RemoveAllListeners();
            controllerBtn.onClick.AddListener(() =>
            {
                StartRebindFor(keyFeature, 1, false);
            });
        }
        doneOnceButtons = true;

        //now lets do the axis binds
        InputManager.ButtonNames[] axis = InputManager.Instance.GetButtonNames(false);
        for (int axisIndex = 0; axisIndex < axis.Length; ++axisIndex)
        {
            InputManager.ButtonNames keyFeature = axis[axisIndex];

            GameObject go;
            if (!doneOnceAxis)
            {
                go = Instantiate(keyItemPrefab, keyList.transform);
            } else //if it already exists
            {
                // Axis rows sit after all button rows, so with 4 buttons the first axis row is
                // child 4.
                go = keyList.transform.GetChild(axisIndex + buttons.Length).gameObject;
            }

            //set keyItem name to keyFeature
            go.transform.Find("ButtonName").GetComponent<Text>().text = CarryoverInfo.Instance.localizationData.localization[InputManager.buttonNamesLocalization[keyFeature]];

            //mouse button for now
            Text keyText1 = go.transform.Find("KeyboardButton/KeyName").GetComponent<Text>();
            // The keyboard column of an axis row is a fixed label and its button is disabled, so
            // only the controller column can start a rebind.
            keyText1.text = "Mouse";
            go.transform.Find("KeyboardButton").GetComponent<Button>().interactable = false;

            //controller stick
            Text keyText2 = go.transform.Find("ControllerButton/KeyName").GetComponent<Text>();
            keyText2.text = InputManager.Instance.GetAxisNameForButton(keyFeature, true);

            buttonToLabel.Add(keyFeature, new Text[] { keyText1, keyText2 });

            //on button clicks, set some value so that the next keyevent is reserved for rebinding
            Button controllerBtn = go.transform.Find("ControllerButton").GetComponent<Button>();

            controllerBtn.onClick.RemoveAllListeners();
            controllerBtn.onClick.AddListener(() =>
            {
                // Passing true makes Update wait for stick movement instead of a key press.
                StartRebindFor(keyFeature, 1, true);
            });
        }

        doneOnceAxis = true;
    }

    private void Update()
    {
        //very hacky
        if (startedRebindingButtonDown && Input.GetAxisRaw(InputManager.Instance.submit) == 0)
        {
            startedRebindingButtonDown = false;
        }
        // The submit press that opened the popup is still held, so this frame is skipped and that
        // press is not read as the new binding.
        if(startedRebindingButtonDown && Input.GetAxisRaw(InputManager.Instance.submit) == 1)
        {
            return;
        }

        // Nothing to capture unless StartRebindFor has set column 0 or 1.
        if (isRebindingKeyIndex != 2)
        {
            if (Input.anyKeyDown && !isRebindingForAxis) //wait until we start rebinding or the all keyboard key is pressed
            {
                // Loop through all key codes to find which one is the one pressed
                foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKeyDown(key))
                    {
                        InputManager.Instance.SetButtonForKey(buttonToRebind, key, isRebindingKeyIndex);
                        buttonToLabel[buttonToRebind][isRebindingKeyIndex].text = InputManager.Instance.GetKeyNameForButton(buttonToRebind, isRebindingKeyIndex);
                        // Resetting to 2 ends the rebind, so later key presses in the menu are not
                        // captured.
                        isRebindingKeyIndex = 2;

                        rebindingPopup.SetActive(false);
                        // Undoes the DisableSelection call made in StartRebindFor.
                        GameObject.Find("ControlsPanel/Panel").GetComponent<SelectOnInput>().ReEnableSelection();
                        startedRebindingButtonDown = false;
                        break;
                    }
                }
            }
            else if (InputManager.Instance.AnyAxisInput() && isRebindingForAxis)
            {
                string axis = "";
                bool inverted = false;
                // Axes are checked in a fixed order: AxisX, then AxisY, then Axis3 to Axis9. Among
                // Axis3 to Axis9 the loop keeps the last one that reads nonzero.
                if (Input.GetAxis("AxisX") != 0)
                    axis = "AxisX";
                else if (Input.GetAxis("AxisY") != 0)
                    axis = "AxisY";
                else
                {
                    for(int a = 3; a < 10; ++a)
                    {
                        if (Input.GetAxis("Axis" + a) != 0)
                        {
                            axis = "Axis" + a;
                        }
                    }
                }

                // The sign of the movement picks the direction: pushing AxisY negative stores it
                // inverted and labels it "AxisY-", while a positive push gives "AxisY+".
                if (Input.GetAxis(axis) < 0)
                    inverted = true;
                InputManager.Instance.SetButtonForAxis(buttonToRebind, axis, inverted);
                buttonToLabel[buttonToRebind][isRebindingKeyIndex].text = axis.ToString() + (inverted ? "-" : "+");
                isRebindingKeyIndex = 2;

                isRebindingForAxis = false;
                rebindingPopup.SetActive(false);
                GameObject.Find("ControlsPanel/Panel").GetComponent<SelectOnInput>().ReEnableSelection();
                startedRebindingButtonDown = false;
            }
        }
    }

    void StartRebindFor(InputManager.ButtonNames buttonName, int index, bool isRebindingForAxis)
    {
        buttonToRebind = buttonName;
        isRebindingKeyIndex = index;
        // The parameter has the same name as the field, hence this.
        this.isRebindingForAxis = isRebindingForAxis;
        startedRebindingButtonDown = true;
        rebindingPopup.SetActive(true);

        // Pairs with the ReEnableSelection calls in Update that run when the rebind ends.
        GameObject.Find("ControlsPanel/Panel").GetComponent<SelectOnInput>().DisableSelection();
    }


    /// <summary>
    /// Every name used here needs a row from OnEnable, because a missing key in buttonToLabel makes
    /// the lookup throw KeyNotFoundException.
    /// </summary>
    public void RestoreDefaults()
    {
        RestoreDefaultSpecific(InputManager.ButtonNames.power1, KeyCode.Mouse0, 0);
        RestoreDefaultSpecific(InputManager.ButtonNames.power1, KeyCode.JoystickButton0, 1);

        RestoreDefaultSpecific(InputManager.ButtonNames.power2, KeyCode.Mouse1, 0);
        RestoreDefaultSpecific(InputManager.ButtonNames.power2, KeyCode.JoystickButton1, 1);

        RestoreDefaultSpecific(InputManager.ButtonNames.restartCheckpoint, KeyCode.T, 0);
        RestoreDefaultSpecific(InputManager.ButtonNames.restartCheckpoint, KeyCode.JoystickButton6, 1);

        // KeyCode.None leaves restartSpeedrun unbound in both columns.
        RestoreDefaultSpecific(InputManager.ButtonNames.restartSpeedrun, KeyCode.None, 0);
        RestoreDefaultSpecific(InputManager.ButtonNames.restartSpeedrun, KeyCode.None, 1);

        // Axis defaults touch only the controller column, index 1, which matches the axis rows.
        RestoreDefaultSpecific(InputManager.ButtonNames.up, "AxisY", 1, true);
        RestoreDefaultSpecific(InputManager.ButtonNames.right, "AxisX", 1, false);

        // Runs after the generic defaults, so a detected PS4 controller overwrites only the
        // controller column with its own button numbers.
        if (InputManager.Instance.CheckForPopularControllers() == InputManager.ControllerType.ps4)
        {
            RestoreDefaultSpecific(InputManager.ButtonNames.power1, KeyCode.JoystickButton1, 1);
            RestoreDefaultSpecific(InputManager.ButtonNames.power2, KeyCode.JoystickButton2, 1);
            RestoreDefaultSpecific(InputManager.ButtonNames.restartCheckpoint, KeyCode.JoystickButton8, 1);
            RestoreDefaultSpecific(InputManager.ButtonNames.restartSpeedrun, KeyCode.None, 1);
        }
    }

    private void RestoreDefaultSpecific(InputManager.ButtonNames keyFeature, KeyCode key, int arrayNum)
    {
        //update inputManager
        InputManager.Instance.SetButtonForKey(keyFeature, key, arrayNum);
        //update UI
        buttonToLabel[keyFeature][arrayNum].text = InputManager.Instance.GetKeyNameForButton(keyFeature, arrayNum);
    }

    /// <summary>
    /// InputManager takes one axis binding per name with no column index, so arrayNum only chooses
    /// which label to refresh.
    /// </summary>
    private void RestoreDefaultSpecific(InputManager.ButtonNames keyFeature, string key, int arrayNum, bool inverted)
    {
        //update inputManager
        InputManager.Instance.SetButtonForAxis(keyFeature, key, inverted);
        //update UI
        buttonToLabel[keyFeature][arrayNum].text = InputManager.Instance.GetAxisNameForButton(keyFeature, true);
    }

    public void SaveSettings()
    {
        InputManager.Instance.SaveSettings();
    }
}
