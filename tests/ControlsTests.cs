/*
 * Tests the controls page: rebinding keys and pad buttons through KeybindDialogBox, saving and
 * reloading them, restoring defaults, and how menu input names follow the pad that is plugged in.
 * ControlsPanel builds the dialog with its row template, popup and panel, and Row finds a row by
 * its label text. The pad is chosen by the name passed to Input.SetJoystickNames. The labels a row
 * shows are checked as plain text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ControlsTests
{
    /// <summary>
    /// Pad names as the joystick list reports them. The tests expect pad button labels and menu
    /// axis names to follow whichever name is set.
    /// </summary>
    private const string XboxPad = "Controller (Xbox One For Windows)";
    private const string Ps4Pad = "Wireless Controller";

    [Fact]
    public void RebindingAKeyAndAPadButtonIsAnsweredAndKeptAfterANewBoot()
    {
        Hub.NewGame();
        Hub.Boot();
        Input.SetJoystickNames(XboxPad);
        KeybindDialogBox dialog = ControlsPanel();
        Transform row = Row(dialog, "Restart Checkpoint");
        Assert.Equal("T", row.Find("KeyboardButton/KeyName").GetComponent<Text>().text);
        // The button is selected first so the test can check that the dialog clears the selection
        // while it waits and gives it back afterwards.
        EventSystem.current.SetSelectedGameObject(row.Find("KeyboardButton").gameObject);

        // Submit and Return are held through the click and released a frame before R goes down, so
        // R is the only key held when the new binding is read.
        Input.SetAxis("Submit", 1f);
        Input.SetKey(KeyCode.Return, true);
        row.Find("KeyboardButton").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Step(1f / 60f);
        Assert.True(dialog.Get<GameObject>("rebindingPopup").activeSelf);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Input.SetAxis("Submit", 0f);
        Input.SetKey(KeyCode.Return, false);
        EngineLoop.Step(1f / 60f);
        Input.SetKey(KeyCode.R, true);
        EngineLoop.Step(1f / 60f);
        Assert.Equal("R", row.Find("KeyboardButton/KeyName").GetComponent<Text>().text);
        Assert.False(dialog.Get<GameObject>("rebindingPopup").activeSelf);
        Assert.Same(row.Find("KeyboardButton").gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.True(InputManager.Instance.GetButton(InputManager.ButtonNames.restartCheckpoint));
        Input.SetKey(KeyCode.R, false);

        Transform power = Row(dialog, "Power 1");
        // The pad button needs no selection or Submit: clicking it and then holding
        // JoystickButton3 is enough for the row to show [Y].
        power.Find("ControllerButton").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Step(1f / 60f);
        Input.SetKey(KeyCode.JoystickButton3, true);
        EngineLoop.Step(1f / 60f);
        Assert.Equal("[Y]", power.Find("ControllerButton/KeyName").GetComponent<Text>().text);
        // Settings are saved before Hub.Restart. After the reload, both changes hold and the
        // untouched slots keep their values: Mouse0 in slot 0 of power1 and JoystickButton6 in
        // slot 1 of restartCheckpoint.
        dialog.SaveSettings();

        Hub.Restart();
        Hub.Boot();
        Assert.Equal(KeyCode.R, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.restartCheckpoint, 0));
        Assert.Equal(KeyCode.JoystickButton6, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.restartCheckpoint, 1));
        Assert.Equal(KeyCode.Mouse0, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.power1, 0));
        Assert.Equal(KeyCode.JoystickButton3, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.power1, 1));
    }

    [Fact]
    public void StickRebindAndRestoredDefaultsFollowThePad()
    {
        Hub.NewGame();
        Hub.Boot();
        Input.SetJoystickNames(Ps4Pad);
        KeybindDialogBox dialog = ControlsPanel();
        Transform up = Row(dialog, "Up");
        Assert.Equal("Mouse", up.Find("KeyboardButton/KeyName").GetComponent<Text>().text);
        Assert.Equal("AxisY-", up.Find("ControllerButton/KeyName").GetComponent<Text>().text);

        // This rebinds the Up row's pad slot to a stick: Axis4 at 0.8 is read as Axis4+. Moving
        // Axis4 the other way, to -0.6, then gives GetControllerAxis a result of (0, -1).
        up.Find("ControllerButton").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Step(1f / 60f);
        Input.SetAxis("Axis4", 0.8f);
        EngineLoop.Step(1f / 60f);
        Assert.Equal("Axis4+", up.Find("ControllerButton/KeyName").GetComponent<Text>().text);
        Input.SetAxis("Axis4", -0.6f);
        Assert.Equal(new Vector2(0f, -1f), InputManager.Instance.GetControllerAxis());

        // RestoreDefaults rewrites the labels at once. The pad labels follow the pad set by
        // Ps4Pad, so Power 1 shows [X] here where the first test's pad showed [Y].
        dialog.RestoreDefaults();
        Assert.Equal("AxisY-", up.Find("ControllerButton/KeyName").GetComponent<Text>().text);
        Assert.Equal("[X]", Row(dialog, "Power 1").Find("ControllerButton/KeyName").GetComponent<Text>().text);
        Assert.Equal("[Share]", Row(dialog, "Restart Checkpoint").Find("ControllerButton/KeyName").GetComponent<Text>().text);
        Assert.Equal("Left Mouse", Row(dialog, "Power 1").Find("KeyboardButton/KeyName").GetComponent<Text>().text);
    }

    [Fact]
    public void MenuInputFollowsThePlayStationPadAndBackWhenAnotherPadIsPlugged()
    {
        Hub.NewGame();
        Hub.Boot();
        StandaloneInputModule module = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule)).GetComponent<StandaloneInputModule>();
        Input.SetJoystickNames(Ps4Pad);
        // InputModuleSetter is created after the pad name is set. One frame later, the module and
        // InputManager use the PS4-prefixed names.
        new GameObject("InputModuleSetter", typeof(InputModuleSetter));
        EngineLoop.Step(1f / 60f);
        Assert.Equal("PS4Horizontal", module.horizontalAxis);
        Assert.Equal("PS4Cancel", module.cancelButton);
        Assert.Equal("PS4Submit", InputManager.Instance.submit);
        Assert.Equal("PS4Start", InputManager.Instance.start);

        Input.SetJoystickNames(XboxPad);
        // After the pad name is switched, a second of running is enough for the plain names to
        // come back.
        EngineLoop.Run(1f);
        Assert.Equal("Horizontal", module.horizontalAxis);
        Assert.Equal("Submit", InputManager.Instance.submit);
    }

    /// <summary>The options' controls page: the key list the dialog fills from its row prefab, the popup shown while
    /// waiting for a key, and the panel whose selection is put aside meanwhile.</summary>
    private static KeybindDialogBox ControlsPanel()
    {
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        LevelScene.Child(new GameObject("ControlsPanel"), "Panel").AddComponent<SelectOnInput>();
        // The KeyItem template has a ButtonName label and two buttons, each with a KeyName label.
        // The tests look rows up by these child paths.
        GameObject item = EngineLoop.MakePrefab(new GameObject("KeyItem"));
        LevelScene.Child(item, "ButtonName").AddComponent<Text>();
        foreach (string button in new[] { "KeyboardButton", "ControllerButton" })
        {
            GameObject child = LevelScene.Child(item, button);
            child.AddComponent<Button>();
            LevelScene.Child(child, "KeyName").AddComponent<Text>();
        }
        // The popup starts hidden; the first test expects it shown while a key is awaited and
        // hidden after.
        GameObject popup = new GameObject("RebindPopup");
        popup.SetActive(false);

        GameObject go = TestScene.Make("Controls", typeof(KeybindDialogBox));
        KeybindDialogBox dialog = go.GetComponent<KeybindDialogBox>();
        dialog.keyItemPrefab = item;
        dialog.keyList = new GameObject("KeyList");
        dialog.Set("rebindingPopup", popup);
        go.SetActive(true);
        return dialog;
    }

    private static Transform Row(KeybindDialogBox dialog, string label)
    {
        // Single throws when no row, or more than one row, carries the label, so a missing or
        // doubled row fails the test here.
        return dialog.keyList.transform.Cast<Transform>().Single(row => row.Find("ButtonName").GetComponent<Text>().text == label);
    }
}
