using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the name field with the stored player name and focuses it.
/// </summary>
public class KeepPlayerName : MonoBehaviour
{
    public string name;
    // Start is called before the first frame update
    void Start()
    {
        name = CarryoverInfo.Instance.playerName;
        GetComponent<InputField>().text = name;
        GetComponent<InputField>().Select();
    }

    void Update()
    {
    }
}
