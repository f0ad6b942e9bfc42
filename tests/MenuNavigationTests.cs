/*
 * Drives menu components with simulated axis, mouse and button input and checks selection, cursor
 * visibility, scrolling and which items show. Each test boots a fresh hub, builds only the objects
 * it needs, changes Input's axes or mouse position, and steps the engine before asserting. Axis
 * values stay set until a test changes them, so each press is followed by an explicit release.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuNavigationTests
{
    [Fact]
    public void MenuIsDrivenByPadAndKeysWithTheCursorShownOnlyForTheMouse()
    {
        Hub.NewGame();
        Hub.Boot();
        Cursor.visible = true;
        EventSystem events = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule)).GetComponent<EventSystem>();
        GameObject play = new GameObject("Play", typeof(Button));
        GameObject panel = TestScene.Make("Panel", typeof(SelectOnInput), typeof(MenuMouseVisibility));
        // Set writes the non-public selectedObject field; the first step is expected to select
        // Play.
        panel.GetComponent<SelectOnInput>().Set("selectedObject", play);
        panel.SetActive(true);
        GameObject list = TestScene.Make("List", typeof(RectTransform), typeof(ScrollRectEnsureVisible));
        RectTransform content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        content.SetParent(list.transform);
        // No ScrollRect is added here, so GetComponent depends on the object already having one
        // once ScrollRectEnsureVisible is on it.
        list.GetComponent<ScrollRect>().content = content;
        GameObject item = new GameObject("Item4", typeof(RectTransform), typeof(Button));
        item.transform.SetParent(content);
        item.transform.localPosition = new Vector3(0f, -300f, 0f);
        item.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 40f);
        list.SetActive(true);
        int backClicks = 0;
        GameObject back = new GameObject("Back", typeof(Button), typeof(TriggerButtonOnCancel));
        back.GetComponent<Button>().onClick.AddListener(() => backClicks++);
        EngineLoop.Step(1f / 60f);
        Assert.Same(play, events.currentSelectedGameObject);

        // With nothing selected, vertical axis input is expected to select Play again and hide the
        // cursor.
        events.SetSelectedGameObject(null);
        Input.SetAxis("Vertical", -1f);
        EngineLoop.Step(1f / 60f);
        Assert.Same(play, events.currentSelectedGameObject);
        Assert.False(Cursor.visible);

        events.SetSelectedGameObject(item);
        // For an item at y -300 that is 40 high, a tenth of a second is expected to scroll the
        // content to 280.
        EngineLoop.Run(0.1f);
        Assert.Same(item, events.currentSelectedGameObject);
        Assert.Equal(280f, content.anchoredPosition.y);

        Input.SetAxis("Vertical", 0f);
        // Moving the mouse while the axis is back at zero is expected to show the cursor again.
        Input.SetMousePosition(new Vector3(3f, 0f, 0f));
        EngineLoop.Step(1f / 60f);
        Assert.True(Cursor.visible);

        Input.SetAxis("Cancel", 1f);
        EngineLoop.Run(0.1f);
        // Holding Cancel doesn't click Back; the click comes only after Cancel is released.
        Assert.Equal(0, backClicks);
        Input.SetAxis("Cancel", 0f);
        EngineLoop.Run(0.1f);
        Assert.Equal(1, backClicks);

        Toggle bats = new GameObject("Bats", typeof(Toggle)).GetComponent<Toggle>();
        bats.onValueChanged.AddListener(TestScene.Make("Options", typeof(GameSettingsPanel)).GetComponent<GameSettingsPanel>().ToogleBats);
        // The toggle's listener is the settings panel's ToogleBats, so toggling it through
        // ButtonToggler is expected to turn the bats setting on.
        new GameObject("BatsButton", typeof(ButtonToggler)).GetComponent<ButtonToggler>().ClickToggle(bats);
        Assert.True(CarryoverInfo.Instance.gameplaySettings.bats);
    }

    [Fact]
    public void SteamOnlyAndAfterTheWinItemsShowOnlyWhenTheyApply()
    {
        Hub.NewGame();
        Hub.Boot();
        GameObject[] items = MenuItems();
        EngineLoop.Step(1f / 60f);
        // Without a Steam client, the Steam leaderboard item is hidden, the other highscore item
        // is shown and the ending item is hidden.
        Assert.False(items[0].activeSelf);
        Assert.True(items[1].activeSelf);
        Assert.False(items[2].activeSelf);

        Hub.Restart();
        SteamStandIn.ClientRunning = true;
        // furthestLevel is set to 34 before MenuItems builds the items, so they wake with the game
        // counted as won.
        Hub.Boot().furthestLevel = 34;
        items = MenuItems();
        EngineLoop.Step(1f / 60f);
        Assert.True(items[0].activeSelf);
        Assert.False(items[1].activeSelf);
        Assert.True(items[2].activeSelf);
    }

    [Fact]
    public void PadSubmitReleaseEndsEditingTheNameFieldAndKeepsItSelected()
    {
        Hub.NewGame();
        Hub.Boot();
        EventSystem events = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule)).GetComponent<EventSystem>();
        GameObject field = TestScene.Make("NameField", typeof(InputField), typeof(KeepPlayerName), typeof(GamepadInputFieldHelper));
        field.SetActive(true);
        EngineLoop.Step(1f / 60f);
        InputField input = field.GetComponent<InputField>();
        Assert.True(input.isFocused);

        Input.SetAxis("Submit", 1f);
        EngineLoop.Step(1f / 60f);
        // Holding Submit keeps the field in edit mode; releasing it ends editing, and the field
        // stays selected.
        Assert.True(input.isFocused);
        Input.SetAxis("Submit", 0f);
        EngineLoop.Step(1f / 60f);
        Assert.False(input.isFocused);
        Assert.Same(field, events.currentSelectedGameObject);
    }

    /// <summary>A Steam leaderboard button, the non-Steam highscore button and the button shown once the game is won.</summary>
    private static GameObject[] MenuItems()
    {
        GameObject steamOnly = new GameObject("SteamHighscores", typeof(DisableForNonSteam));
        GameObject withoutSteam = TestScene.Make("OnlineHighscores", typeof(DisableForNonSteam));
        // Set writes the non-public flag that reverses the item, so it hides when Steam is present
        // instead of when it is absent.
        withoutSteam.GetComponent<DisableForNonSteam>().Set("disableWithSteamInstead", true);
        withoutSteam.SetActive(true);
        return new[] { steamOnly, withoutSteam, new GameObject("Ending", typeof(DisableTilWon)) };
    }
}
