/*
 * Keeps a speedrun leaderboard on an online service over HTTP and shows it in UI rows. Start
 * builds the rows across the panels and replays a pending name change. Each public method starts a
 * coroutine that builds a request URL from the base address, an access code and the player's name
 * joined to CarryoverInfo's unique ID. Times are uploaded as 100000 minus seconds, so a faster run
 * gets a larger score, and HighscoreEntry turns the score back into a time for display. Results
 * come back through the public fields userNameChanged and uploadAndGetPositionResult, which other
 * scripts poll each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighScores : MonoBehaviour {

    // Used to fetch data from the database
    private const string privateCode = "YOUR_DREAMLO_PRIVATE_CODE";
    // used to upload data to the database
    private const string publicCode = "YOUR_DREAMLO_PUBLIC_CODE";
    /// <summary>
    /// Base address for every request. It is followed by one of the two codes above and then a
    /// command: the add and delete requests use privateCode, and the pipe and pipe-get reads use
    /// publicCode.
    /// </summary>
    private const string webURL = "http://dreamlo.com/lb/";

    /// <summary>
    /// The number of rows Start creates, and the number of entries DownloadHighscoresFromDatabase
    /// asks for.
    /// </summary>
    [SerializeField]
    int numOfScoresToShow;
    /// <summary>
    /// Rows are spread across these panels in order, and the last panel takes any remainder.
    /// </summary>
    [SerializeField]
    Transform[] scorePanel;
    [SerializeField]
    GameObject highscoreTextField;
    /// <summary>
    /// Filled by Start with one row per shown entry, indexed by rank minus one.
    /// </summary>
    Transform[] highscoreEntries;
    /// <summary>
    /// Outline components added by OutlineSelf, kept here so DownloadNewHighscores can destroy them
    /// before the next download.
    /// </summary>
    List<Outline> outlines = new List<Outline>();

    private void Start()
    {
        highscoreEntries = new Transform[numOfScoresToShow];
        int panelLength = scorePanel.Length;
        for (int i = 0; i < panelLength; i++)
        {
            // Splits the rows with integer division. For example, 10 rows on 3 panels gives rows
            // 0–2, 3–5 and 6–9, with the last panel taking the extra row. With more panels than
            // rows the quotient is 0, so every row lands on the last panel. With no panels the
            // loop never runs.
            int startEntry = numOfScoresToShow / panelLength * i;
            int limit = i == panelLength - 1 ? numOfScoresToShow : numOfScoresToShow / panelLength * (i + 1);
            for (int j = startEntry; j < limit; j++)
            {
                GameObject tempHighscore = Instantiate(highscoreTextField, scorePanel[i]);
                highscoreEntries[j] = tempHighscore.transform;
                /*
                 * lol, ja, minst effektiva sättet att göra det på
                 */
                if (j == 0)
                {
                    // The first three rows get their own text colour. Every Text under the row is
                    // recoloured, nested ones included.
                    foreach (Text text in highscoreEntries[j].GetComponentsInChildren<Text>())
                    {
                        text.color = new Color32(249, 166, 0, 255);
                    }
                }
                else if (j == 1)
                {
                    foreach (Text text in highscoreEntries[j].GetComponentsInChildren<Text>())
                    {
                        text.color = new Color32(192, 192, 192, 255);
                    }
                }
                else if (j == 2)
                {
                    foreach (Text text in highscoreEntries[j].GetComponentsInChildren<Text>())
                    {
                        text.color = new Color32(177, 86, 15, 255);
                    }
                }

            }
        }

        // A name change carried here through CarryoverInfo is pushed online now. The flag is
        // cleared even when the two names match, so this runs only once.
        if (CarryoverInfo.Instance.userNameChanged)
        {
            if (CarryoverInfo.Instance.oldUsername != CarryoverInfo.Instance.playerName)
            {
                ChangeScoreUsername(CarryoverInfo.Instance.oldUsername, CarryoverInfo.Instance.playerName);
                CarryoverInfo.Instance.SaveEverything();
            }
            CarryoverInfo.Instance.userNameChanged = false;
        }
    }

    // Called from other script to upload a score
    public void AddNewHighscore(string username, int seconds)
    {
        // With an empty email, the /add/ URL ends with an empty last segment.
        StartCoroutine(UploadNewHighscore(username, seconds, ""));
    }
    public void AddNewHighscore(string username, int seconds, string email)
    {
        StartCoroutine(UploadNewHighscore(username, seconds, email));
    }

    // Called from other script
    public void DownloadNewHighscores()
    {
        // The outlines of an earlier download go first, so only the player's rows of this one are outlined.
        foreach (Outline outline in outlines)
            Destroy(outline);
        outlines.Clear();
        StartCoroutine(DownloadHighscoresFromDatabase());
    }

    // Called from other script
    public void DownloadSpecificHighscore(string name)
    {
        StartCoroutine(DownloadSpecificHighscoreFromDatabase(name));
    }

    // Called from other script
    public void ChangeScoreUsername(string previousName, string newName)
    {
        StartCoroutine(ChangeOnlineScoresToNewName(previousName, newName, ""));
    }
    public void ChangeScoreUsername(string previousName, string newName, string email)
    {
        StartCoroutine(ChangeOnlineScoresToNewName(previousName, newName, email));
    }

    // Called from button
    public void ChangeScoreUsernameButton(InputField inputField)
    {
        if (CarryoverInfo.Instance.playerName != inputField.text)
        {
            ChangeScoreUsername(CarryoverInfo.Instance.playerName, inputField.text);
            CarryoverInfo.Instance.playerName = inputField.text;
            CarryoverInfo.Instance.SaveEverything();
        }
    }

    // Called from ChangeScoreUsername()
    public int userNameChanged = 0;
    /// <summary>
    /// Renames by deleting the player's entry and adding it again under newName with the same time,
    /// because the entry's key is the name plus the unique ID. An empty email keeps the email
    /// stored on the old entry. The final 1 is set by UploadNewHighscore, so the field stays 0
    /// until that last request ends.
    /// </summary>
    IEnumerator ChangeOnlineScoresToNewName(string previousName, string newName, string email)
    {
        // StartCoroutine runs this routine up to its first yield straight away, so a caller
        // polling right after the call already sees 0.
        userNameChanged = 0;
        bool newEmail = false;
        if (email != "")
            newEmail = true;

        string usernameWithGUID = previousName + "_" + CarryoverInfo.Instance.uniqueID;
        WWW www = new WWW(webURL + publicCode + "/pipe-get/" + WWW.EscapeURL(usernameWithGUID));
        
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // Downloaded OK
            Debug.Log("Got: " + www.text);
            if (!string.IsNullOrEmpty(www.text))
            {
                // Others highscore
                HighscoreEntry[] oldHighscores = FormatHighScores(www.text);

                // The first line of the reply is taken as the player's entry.
                if (!newEmail)
                    email = oldHighscores[0].email;

                // Find and delete old highscore
                WWW www2 = new WWW(webURL + privateCode + "/delete/" + WWW.EscapeURL(usernameWithGUID));

                yield return www2;

                if (string.IsNullOrEmpty(www2.error))
                {
                    // Deleted OK
                    Debug.Log("Got: " + www2.text);
                    // Undoes the score encoding: a stored 99750 becomes 250 seconds, which
                    // UploadNewHighscore turns back into 99750.
                    AddNewHighscore(newName, 100000 - (int)oldHighscores[0].time, email);
                }
                else
                {
                    // Couldn't delete
                    Debug.Log("Error Deleting: " + www2.error);
                    userNameChanged = -1;
                }
            }
            else
            {
                // Seems the username doesn't exist
                Debug.Log("Username does not exist");
                userNameChanged = -1;
            }
        }
        else
        {
            // Couldn't download
            Debug.Log("Error Downloading: " + www.error);
            userNameChanged = -1;
        }
    }

    IEnumerator DownloadSpecificHighscoreFromDatabase(string name)
    {
        // Fills the "YourScore" row with the player's own entry and its outline, or blanks the row
        // when the reply is empty.
        string usernameWithGUID = name + "_" + CarryoverInfo.Instance.uniqueID;
        WWW www = new WWW(webURL + publicCode + "/pipe-get/" + WWW.EscapeURL(usernameWithGUID));
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            //Download was OK
            Transform privateScore = GameObject.Find("YourScore").transform;
            if (!string.IsNullOrEmpty(www.text))
            {
                HighscoreEntry[] highscores = FormatHighScores(www.text);

                PrintHighscore(privateScore, highscores[0]);
                OutlineSelf(privateScore, highscores[0]);
            }
            else
            {
                (privateScore.Find("Position")).GetComponent<Text>().text = "";
                (privateScore.Find("Name")).GetComponent<Text>().text = "";
                (privateScore.Find("Time")).GetComponent<Text>().text = "";
            }
        }
        else
        {
            Debug.Log("Error Downloading: " + www.error);
        }
    }

    /* Beginning of uploading highscores*/

    IEnumerator UploadNewHighscore(string username, int seconds, string email)
    {
        // Uploads username_guid and time
        string usernameWithGUID = username + "_" + CarryoverInfo.Instance.uniqueID;
        // 250 seconds uploads as 99750. The fixed 0 segment comes before the email segment.
        WWW www = new WWW(webURL + privateCode + "/add/" + WWW.EscapeURL(usernameWithGUID) + "/" + (100000 - seconds) + "/0" + "/" + WWW.EscapeURL(email));
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            print("Upload Done!" + www.error);
            userNameChanged = 1;
        }
        else
        {
            print("Error uploading: " + www.error);
            userNameChanged = -1;
        }

    }

    /* End of uploading highscores*/

    /* Start of upload and position */

    /**
     * Positions:
     * -1 Waiting for response
     * -2 Error uploading
     * > 0 Position
     */
    public int uploadAndGetPositionResult = -1;
    public void UploadAndPosition(string username, int seconds)
    {
        StartCoroutine(UploadAndPositionRoutine(username, seconds));
    }

    IEnumerator UploadAndPositionRoutine(string username, int seconds)
    {
        // Reset to waiting first, so a poller cannot read the previous run's position.
        uploadAndGetPositionResult = -1;
        string usernameWithGUID = username + "_" + CarryoverInfo.Instance.uniqueID;
        // Unlike UploadNewHighscore, this request has no email segment.
        WWW www = new WWW(webURL + privateCode + "/add/" + WWW.EscapeURL(usernameWithGUID) + "/" + (100000 - seconds));
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // SCORE UPLOAD OK
            print("Upload Done!" + www.error);
            // Waits 0.2 s before reading the entry back to get its rank.
            yield return new WaitForSeconds(0.2f);

            // GET STUFF
            WWW www2 = new WWW(webURL + publicCode + "/pipe-get/" + WWW.EscapeURL(usernameWithGUID));
            yield return www2;

            if (string.IsNullOrEmpty(www2.error))
            {
                print("Got from online: " + www2.text);
                if (!string.IsNullOrEmpty(www2.text))
                {
                    HighscoreEntry[] highscores = FormatHighScores(www2.text);
                    // position is already one-based from FormatHighScores, so the top entry gives
                    // 1.
                    uploadAndGetPositionResult = highscores[0].position;
                }
                else
                {
                    // An empty reply is reported as the error value -2.
                    uploadAndGetPositionResult = -2;
                }
            }
            else
            {
                uploadAndGetPositionResult = -2;
                print("Error Downloading: " + www2.error);
            }
        }
        else // www -error != ok
        {
            uploadAndGetPositionResult = -2;
            // SCORE UPLOAD NOT OK
            print("Error uploading: " + www.error);
        }
    }

    /* End of upload and position */

    /* Beginning of downloading highscores*/

    IEnumerator DownloadHighscoresFromDatabase()
    {
        // Asks for the top numOfScoresToShow entries. Only as many rows as the reply has entries
        // are rewritten, so rows past a shorter reply keep their old text.
        WWW www = new WWW(webURL + publicCode + "/pipe/" + numOfScoresToShow + "/");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // Download was OK
            HighscoreEntry[] highscores = FormatHighScores(www.text);

            for (int i = 0; i < highscores.Length; i++)
            {
                // Entry i goes to row i, so the reply must not have more lines than Start created
                // rows.
                PrintHighscore(highscoreEntries[i], highscores[i]);
                OutlineSelf(highscoreEntries[i], highscores[i]);
            }
        }
        else
        {
            print("Error uploading: " + www.error);
        }
    }

    void PrintHighscore(Transform transform, HighscoreEntry highscore)
    {
        // Each row needs children named Position, Name and Time, each with a Text component.
        transform.Find("Position").GetComponent<Text>().text = highscore.position + ". ";
        transform.Find("Name").GetComponent<Text>().text = highscore.username;
        transform.Find("Time").GetComponent<Text>().text = highscore.GetFormatedTime();
    }

    void OutlineSelf(Transform transform, HighscoreEntry highscore)
    {
        // Matches on name plus unique ID, so another player with the same name is not outlined.
        if (CarryoverInfo.Instance.playerName + "_" + CarryoverInfo.Instance.uniqueID == highscore.GetNameAndGUID())
        {
            // Only the row's direct children get an outline.
            foreach (Transform child in transform)
            {
                Outline childOutline = child.gameObject.AddComponent<Outline>();
                childOutline.effectColor = new Color(0, 0, 0.7f);
                childOutline.effectDistance = new Vector2(2.5f, -2f);
                outlines.Add(childOutline);
            }
        }
    }

    /// <summary>
    /// Parses the reply into one entry per non-empty line, with fields split on '|'. Field 0 is the
    /// name and ID, 1 the encoded score, 3 the email and 5 the zero-based rank. A line with fewer
    /// than six fields throws IndexOutOfRangeException, and a non-numeric score or rank makes
    /// int.Parse throw FormatException.
    /// </summary>
    HighscoreEntry[] FormatHighScores(string textStream)
    {
        // Splits into lines
        string[] entries = textStream.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        HighscoreEntry[] highscores = new HighscoreEntry[entries.Length];

        for (int i = 0; i < entries.Length; i++)
        {
            // Splits into username & guid and time
            string[] entryInfo = entries[i].Split(new char[] { '|' });

            // The GUID follows the last '_', since the username may hold '_' itself
            int guidSplit = entryInfo[0].LastIndexOf('_');
            // For example, "a_b_7" gives username "a_b" and ID "7". Without any '_', the whole
            // field is the name and the ID is empty.
            string username = guidSplit < 0 ? entryInfo[0] : entryInfo[0].Substring(0, guidSplit);
            string uniqueID = "";
            if (guidSplit >= 0)
                uniqueID = entryInfo[0].Substring(guidSplit + 1);

            int score = int.Parse(entryInfo[1]);
            // The rank is stored one-based, so 0 becomes 1.
            int position = int.Parse(entryInfo[5]) + 1;
            highscores[i] = new HighscoreEntry(position, username, score, uniqueID, entryInfo[3]);
        }

        return highscores;
    }
}

/// <summary>
/// One parsed leaderboard line.
/// </summary>
public class HighscoreEntry
{
    public int position;
    public string username;
    /// <summary>
    /// Holds the encoded score (100000 minus seconds), not the elapsed time.
    /// </summary>
    public float time;
    public string uniqueID;
    public string email;

    public HighscoreEntry(int position, string username, float time, string uniqueID, string email)
    {
        this.position = position;
        this.username = username;
        this.time = time;
        this.uniqueID = uniqueID;
        this.email = email;
    }

    public string GetNameAndGUID()
    {
        return username + "_" + uniqueID;
    }

    /// <summary>
    /// Decodes the score and formats it as H:MM:SS. For example, 99750 becomes 250 s and then
    /// "0:04:10". The hours wrap at 60.
    /// </summary>
    public string GetFormatedTime()
    {
        int seconds = (int)time;
        int invertSeconds = 100000 - seconds;
        string secondsText = (invertSeconds % 60).ToString("00");

        int secondsIntoHour = invertSeconds % 3600;

        string minutesText = (secondsIntoHour / 60).ToString("00");
        string hoursText = ((invertSeconds % (3600 * 60)) / 3600).ToString("0");

        return hoursText + ":" + minutesText + ":" + secondsText;
    }
}

/// <summary>
/// Drives an enumerator through the owner's coroutine scheduler and keeps the value it most
/// recently yielded in result, so callers can read a coroutine's output.
/// </summary>
public class CoroutineWithData
{
    public Coroutine coroutine { get; private set; }
    public object result;
    IEnumerator target;
    public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
    {
        this.target = target;
        this.coroutine = owner.StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        // Each yielded value is passed on to Unity, so waits such as WWW still take effect. Once
        // the target finishes, result holds its last yielded value.
        while (target.MoveNext())
        {
            result = target.Current;
            yield return result;
        }
    }
}
