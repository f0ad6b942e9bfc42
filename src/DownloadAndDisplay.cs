/*
 * On each enable, has HighScores on the Script object fetch the top scores and the player's own
 * entry.
 */
using UnityEngine;

public class DownloadAndDisplay : MonoBehaviour
{
    void OnEnable()
    {
        GameObject.Find("Script").GetComponent<HighScores>().DownloadNewHighscores();
        GameObject.Find("Script").GetComponent<HighScores>().DownloadSpecificHighscore(CarryoverInfo.Instance.playerName);
    }
}
