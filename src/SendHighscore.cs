/*
 * Runs when this scene starts. If the run timer was going, it stops the timer and shares the run
 * time through GlobalstatsIO. Runs over 185 seconds are also uploaded to the leaderboard, and the
 * script waits for the rank. The rank is shown with an ordinal suffix, and a top-three finish
 * opens an email prompt. Submitting the prompt adds the entry again with the email, while the
 * script polls HighScores' result fields each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SendHighscore : MonoBehaviour
{
    HighScores highscoreScript;
    public Text timerText;
    public Text placementText;
    public GameObject emailPromptField;

    // Start is called before the first frame update
    private void Start()
    {
        highscoreScript = CarryoverInfo.Instance.highscoreRef;

        CarryoverInfo.Instance.SaveEverything();

        if (CarryoverInfo.Instance.timerManager.runTimer.initiated)
        {
            CarryoverInfo.Instance.startTimer = false;
            CarryoverInfo.Instance.timerManager.runTimer.initiated = false;

            GlobalstatsIO gioscript = new GlobalstatsIO();

            string username = CarryoverInfo.Instance.playerName;

            Dictionary<string, string> outputs = new Dictionary<string, string>();
            outputs.Add("speedrun", (CarryoverInfo.Instance.timerManager.runTimer.time * 1000f).ToString());

            bool success = gioscript.share("", username, outputs);
            if (success)
            {
                gioscript.linkStatistic(GlobalstatsIO.statistic_id);
                Application.OpenURL(GlobalstatsIO.link_data.url);
                CarryoverInfo.Instance.SaveEverything();
            }
            // Only totals over 185 seconds are sent to the leaderboard.
            if (CarryoverInfo.Instance.totalSeconds > 185)
            {
                highscoreScript.UploadAndPosition(CarryoverInfo.Instance.playerName, CarryoverInfo.Instance.totalSeconds);
                StartCoroutine(CheckForHighScorePosition());
            }
        }

        CarryoverInfo.Instance.levelTextRef.theText.text = "";
    }

    string seconds = "";
    string minutes = "";
    string hours = "";

    /// <summary>
    /// For example, 3725 seconds shows "01:02:05". The hours wrap at 60.
    /// </summary>
    public void DisplayHighscore(float usedTimerSeconds, int position)
    {
        hours = Mathf.Floor((usedTimerSeconds % 216000) / 3600).ToString("00");
        minutes = Mathf.Floor((usedTimerSeconds % 3600) / 60).ToString("00");
        seconds = Mathf.Floor(usedTimerSeconds % 60).ToString("00");

        timerText.text = hours + ":" + minutes + ":" + seconds;

        if (position == 1)
        {
            placementText.text = "You're currently the fastest!!!";
        }
        else
        {
            placementText.text = "You're currently the " + position + ToOrdinal(position) + " fastest.";
        }
    }

    IEnumerator CheckForHighScorePosition()
    {
        // Waits one frame at a time until UploadAndPositionRoutine leaves -1. A result of -2
        // leaves the text unchanged and shows no prompt.
        while (highscoreScript.uploadAndGetPositionResult == -1)
        {
            yield return null;
        }

        if (highscoreScript.uploadAndGetPositionResult > 0)
        {
            DisplayHighscore(CarryoverInfo.Instance.totalSeconds, highscoreScript.uploadAndGetPositionResult);
        }

        if (highscoreScript.uploadAndGetPositionResult > 0 && highscoreScript.uploadAndGetPositionResult < 4)
        {
            emailPromptField.SetActive(true);
        }
    }

    public void SubmitEmailForFirst()
    {
        string theEmail = emailPromptField.transform.Find("MailInputField").GetComponent<InputField>().text;
        // Renames the entry to the same name with the given email, which deletes the entry and
        // adds it again.
        highscoreScript.ChangeScoreUsername(CarryoverInfo.Instance.playerName, CarryoverInfo.Instance.playerName, theEmail);
        StartCoroutine(RemoveEmailPrompt());
    }

    IEnumerator RemoveEmailPrompt()
    {
        // The field is already 0 here, because ChangeOnlineScoresToNewName resets it before its
        // first yield.
        while (highscoreScript.userNameChanged == 0)
            yield return null;

        if (highscoreScript.userNameChanged == -1)
        {
            print("Error submitting mail!!");
            emailPromptField.transform.Find("Text").GetComponent<Text>().text = "It seems an error occured while submitting your email, wait a few seconds and try again. \n\n Otherwise contact a dev on our Discord.";
        }
        else if (highscoreScript.userNameChanged == 1)
        {
            print("upload successful, disable prompt please.");
            emailPromptField.SetActive(false);
        }
    }

    /// <summary>
    /// Returns only the suffix: 1 gives "st", 22 gives "nd" and 103 gives "rd", while 11 to 13 and
    /// 111 to 113 give "th".
    /// </summary>
    string ToOrdinal(int value)
    {
        string ordinalEnding = "th";
        int lastTwoDigits = value % 100;

        if (!(lastTwoDigits >= 11 && lastTwoDigits <= 13))
        {
            switch (lastTwoDigits % 10)
            {
                case 1: ordinalEnding = "st"; break;
                case 2: ordinalEnding = "nd"; break;
                case 3: ordinalEnding = "rd"; break;
            }
        }

        return ordinalEnding;
    }
}
