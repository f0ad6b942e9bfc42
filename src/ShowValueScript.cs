using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects a 0 to 1 slider value.
/// </summary>
public class ShowValueScript : MonoBehaviour //used to show the value of a slider on an object
{
    private Text percentageText; //text component on the objects
  
    void Awake()
    {
        percentageText = GetComponent<Text>();
    }

    public void TextUpdate (float value)
    {
        // Rounds to whole percent, e.g. 0.456 shows 46%.
        percentageText.text = Mathf.RoundToInt(value * 100) + "%";
    }
}
