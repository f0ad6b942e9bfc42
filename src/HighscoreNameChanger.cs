/*
 * Stores a newly typed player name, keeps the previous one and flags the change, then saves
 * everything; an unchanged name does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighscoreNameChanger : MonoBehaviour
{
    public void ChangeScoreUsernameButton(InputField inputField)
    {
        if(CarryoverInfo.Instance.playerName != inputField.text)
        {
            CarryoverInfo.Instance.oldUsername = CarryoverInfo.Instance.playerName;
            CarryoverInfo.Instance.playerName = inputField.text;
            CarryoverInfo.Instance.userNameChanged = true;
            CarryoverInfo.Instance.SaveEverything();
        }
    }
}
