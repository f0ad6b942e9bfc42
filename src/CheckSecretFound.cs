/*
 * One second after start, shows the skiltet image if the current level's entry in CarryoverInfo's
 * levelDataList records a found secret.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckSecretFound : MonoBehaviour
{
    public Image skiltet;
   
    // Start is called before the first frame update
    void Start()
    {
        // The delay means the flag is read one second after Start, not during it.
        Invoke("DisplaySecretSign", 1f);
    }

    public void DisplaySecretSign()
    {
        if (CarryoverInfo.Instance.levelDataList[CarryoverInfo.Instance.currentLevel].foundSecret)
        {
            skiltet.enabled = true;
        }
    }
}
