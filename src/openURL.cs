/*
 * Hands a string to Application.OpenURL, for example from a UI button event.
 */
using UnityEngine;

public class openURL : MonoBehaviour
{
    public void OpenLink(string URL)
    {
        Application.OpenURL (URL);
    }
}
