/*
 * Checks that localized strings reach UI Text and TextMeshPro labels after a hub boot. It also
 * checks that the language found at first boot is saved and used on later boots, and that a saved
 * language without texts falls back to built-in menu texts. Each test activates its labels and
 * steps one frame so that their loaders run.
 */
using System;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void TheLanguageFilesTextsReachTheTexts()
    {
        Hub.NewGame();
        Hub.Boot();
        GameObject label = Label("Level Word");
        GameObject sign = TestScene.Make("Sign", typeof(TextMeshPro), typeof(TextMeshLocalizationLoader));
        sign.GetComponent<TextMeshPro>().fontSize = 8f;
        sign.GetComponent<TextMeshLocalizationLoader>().localizationKey = "Level 1 Skip Text";
        label.SetActive(true);
        sign.SetActive(true);
        EngineLoop.Step(1f / 60f);

        Assert.Equal("Level", label.GetComponent<Text>().text);
        Assert.Equal("Press (input) to skip", sign.GetComponent<TextMeshPro>().text);
        // A font size of 8 is expected to survive loading English text; only the Chinese case
        // below changes it.
        Assert.Equal(8f, sign.GetComponent<TextMeshPro>().fontSize);

        ChangeTextToLocalized changer = new GameObject("Option").AddComponent<ChangeTextToLocalized>();
        changer.localizationKey = "Timers Dropdown Option 2";
        Text shown = new GameObject("Shown").AddComponent<Text>();
        changer.ChangeText(shown);
        Assert.Equal("Both Timers", shown.text);
    }

    [Fact]
    public void SteamsChineseIsTheFirstBootsLanguageAndTheSavedOneLater()
    {
        Hub.NewGame();
        SteamStandIn.ClientRunning = true;
        Environment.SetEnvironmentVariable("STEAM_UI_LANGUAGE", "schinese");
        try
        {
            Hub.Boot().SaveSettings();
        }
        finally
        {
            // Cleared in finally so the variable can't reach later boots or other tests, even if
            // Boot or SaveSettings throws.
            Environment.SetEnvironmentVariable("STEAM_UI_LANGUAGE", null);
        }

        // Restart keeps the save folder but the variable is now gone, so Chinese text here can
        // only come from the saved settings.
        Hub.Restart();
        SteamStandIn.ClientRunning = true;
        Hub.Boot();
        GameObject sign = TestScene.Make("Sign", typeof(TextMeshPro), typeof(TextMeshLocalizationLoader));
        sign.GetComponent<TextMeshLocalizationLoader>().localizationKey = "Level Word";
        sign.SetActive(true);
        EngineLoop.Step(1f / 60f);
        Assert.Equal("关卡", sign.GetComponent<TextMeshPro>().text);
        // The chinese texts get the smaller font.
        Assert.Equal(3f, sign.GetComponent<TextMeshPro>().fontSize);
    }

    [Fact]
    public void AMissingLanguageFallsBackToTheBuiltInMenuTexts()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.gameplaySettings.language = "klingon";
        // The unknown language is saved, and the restart then reads it back as a new start of the
        // game would.
        hub.SaveSettings();

        Hub.Restart();
        hub = Hub.Boot();
        GameObject sign = TestScene.Make("Sign", typeof(TextMeshPro), typeof(TextMeshLocalizationLoader));
        sign.GetComponent<TextMeshLocalizationLoader>().localizationKey = "startGameButton";
        sign.SetActive(true);
        EngineLoop.Step(1f / 60f);

        Assert.Equal("Start Game", sign.GetComponent<TextMeshPro>().text);
        // The fallback table is expected to hold only four entries, startGameButton among them.
        Assert.Equal(4, hub.localizationData.localization.Count);
    }

    private static GameObject Label(string key)
    {
        GameObject label = TestScene.Make("Label", typeof(Text), typeof(TextLocalizationLoader));
        label.GetComponent<TextLocalizationLoader>().localizationKey = key;
        return label;
    }
}
