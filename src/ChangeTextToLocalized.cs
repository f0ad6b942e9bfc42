/*
 * Sets a UI Text to the shared localization table's entry for localizationKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeTextToLocalized : MonoBehaviour
{
    public string localizationKey;

    public void ChangeText(Text text)
    {
        text.text = CarryoverInfo.Instance.localizationData.localization[localizationKey];
    }
}
