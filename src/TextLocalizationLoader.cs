using UnityEngine;
using UnityEngine.UI;


//on all main menu text, and text is a legacy text
public class TextLocalizationLoader : MonoBehaviour
{
    public string localizationKey;

    /// <summary>
    /// Keeps OnEnable from reading the text before Start, while the component and data may not be
    /// ready.
    /// </summary>
    private bool hasStarted = false;

    void Start()
    {
        // The indexer throws if the key is missing from the loaded localization.
        GetComponent<Text>().text = CarryoverInfo.Instance.localizationData.localization[localizationKey];
        hasStarted = true;
    }

    void OnEnable()
    {
        if (hasStarted)
            GetComponent<Text>().text = CarryoverInfo.Instance.localizationData.localization[localizationKey];
    }
}
