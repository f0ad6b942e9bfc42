/*
 * Flips a UI Toggle's on state each time a button click calls ClickToggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggler : MonoBehaviour
{
    public void ClickToggle(Toggle toggle)
    {
        toggle.isOn = !toggle.isOn;
    }
}
