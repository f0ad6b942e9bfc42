/*
 * Fills this object's Text in Start with either the all-time death count or, when longText is set,
 * a sentence built around a randomly chosen coolWords entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroNumber : MonoBehaviour
{
    public bool longText;

    public string[] coolWords;

    // Start is called before the first frame update
    void Start()
    {
        if (!longText)
        {
            gameObject.GetComponent<Text>().text = "" + CarryoverInfo.Instance.deathsAlltime;
        }
        else if (longText)
        {
            int i = Random.Range(0, coolWords.Length);
            gameObject.GetComponent<Text>().text = "Were " + coolWords[i] + " while playing this game";
        }
    }
}
