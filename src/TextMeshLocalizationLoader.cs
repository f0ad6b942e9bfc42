using TMPro;
using UnityEngine;


//on the text in the hub world
public class TextMeshLocalizationLoader : MonoBehaviour
{
    public string localizationKey;

    private bool hasStarted = false;

    /// <summary>
    /// Captured once in Start so switching back from chinese restores the inspector size.
    /// </summary>
    private float defaultFontSize;

    void Start()
    {
        //gets the default font size from the inspector
        defaultFontSize = GetComponent<TextMeshPro>().fontSize;
        UpdateLanguage();
        // Set after the first update so the first OnEnable, which runs before Start, does nothing.
        hasStarted = true; 
    }

    void OnEnable()
    {
        if (hasStarted)
        {
            UpdateLanguage();
        }
    }

    public void UpdateLanguage ()
    {
        //updates the text to the language based on user settings
        GetComponent<TextMeshPro>().text = CarryoverInfo.Instance.localizationData.localization[localizationKey];

        //sets the font size to smaller if the language is chinese due to no font having both.
        if (CarryoverInfo.Instance.gameplaySettings.language == "chinese")
        {
            // Fixed size 3 replaces the inspector size for every text using this loader.
            GetComponent<TextMeshPro>().fontSize = 3;
        }
        else
        {
            GetComponent<TextMeshPro>().fontSize = defaultFontSize;
        }

    }
}
