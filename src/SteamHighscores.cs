/*
 * Shows a Steam leaderboard as rows of position, name and time, plus a separate row for the local
 * user. Awake builds the rows under one or two panels, and OnEnable registers the Steam call
 * results and can start the lookup at once. GetLeaderBoard finds the board by name. Its result
 * callback stores the handle, downloads the global top, the range around the user or the friends
 * list according to the saved preference, and also fetches the user's own entry. Each download
 * callback passes its entries to PopulateEntries, which clears all rows and fills them in order.
 * Scores are read as milliseconds and shown through TimeString.
 */
using UnityEngine;
using Steamworks;
using UnityEngine.UI;

public class SteamHighscores : MonoBehaviour
{
    /// <summary>
    /// Parent of the first numOfEntriesPerColumn rows. Rows are addressed by child index, so any
    /// other child placed before them would shift which row gets written.
    /// </summary>
    [SerializeField] Transform scorePanelLeft;
    /// <summary>
    /// Optional; when it is assigned, Awake turns on useBothPanels, and rows past the first column
    /// go here.
    /// </summary>
    [SerializeField] Transform scorePanelRight;
    /// <summary>
    /// Row for the local user's own entry, with children named Position, Name and Time like every
    /// list row.
    /// </summary>
    [SerializeField] Transform yourScore;
    [SerializeField] GameObject highscoreTextField;
    /// <summary>
    /// Rows per panel; the downloads request twice this many when both panels are used.
    /// </summary>
    [SerializeField] int numOfEntriesPerColumn;
    bool useBothPanels = false;

    /// <summary>
    /// Left-panel rows, created in Awake and used there only for colouring; later writes go through
    /// the panel's children.
    /// </summary>
    private Transform[] highscoreEntries;
    /// <summary>
    /// Right-panel rows created in Awake; the array is allocated even with no right panel, and then
    /// holds only nulls.
    /// </summary>
    private Transform[] localHighscoreEntries;

    [SerializeField] public string leaderBoardName = "Test2";
    /// <summary>
    /// Handle from the last successful find; it keeps its previous value when a find fails, and the
    /// downloads use whatever it holds.
    /// </summary>
    private SteamLeaderboard_t m_SteamLeaderboard;

    CallResult<LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardScoresDownloaded_GlobalCallResult;
    CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardScoresDownloaded_LocalCallResult;
    CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardScoresDownloaded_FriendsCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardUserScoreDownloadedCallResults;

    /// <summary>
    /// The chosen view is stored in the shared gameplay settings and saved each time one of the
    /// download methods runs.
    /// </summary>
    public enum HighscorePreference { global, local, friends }

    [HeaderAttribute("For level select")]
    [SerializeField] bool useShortTimeFormat;
    /// <summary>
    /// When set, OnEnable starts a find for leaderBoardName straight away.
    /// </summary>
    [SerializeField] bool loadLeaderboardOnEnable;

    void Awake()
    {
        if (scorePanelRight != null)
            useBothPanels = true;

        // Without Steam, no rows are built and the whole object is deactivated.
        if (SteamManager.Initialized)
        {
            highscoreEntries = new Transform[numOfEntriesPerColumn];
            // Instantiate our game objects and save a reference to them in our highscoreEntries array.
            for (int i = 0; i < numOfEntriesPerColumn; i++)
            {
                // Each row is a copy of highscoreTextField under the left panel, so its array
                // index matches its child index when the panel starts empty.
                GameObject textField = Instantiate(highscoreTextField, scorePanelLeft);
                highscoreEntries[i] = textField.transform;

                //Custom colors
                if (i == 0)
                {
                    foreach (Text child in highscoreEntries[i].GetComponentsInChildren<Text>())
                    {
                        child.color = new Color32(249, 166, 0, 255);    //GOLDEN HORDE #f9a600
                    }
                }
                else if (i == 1)
                {
                    foreach (Text child in highscoreEntries[i].GetComponentsInChildren<Text>())
                    {
                        child.color = new Color32(192, 192, 192, 255);    //SILVER HORDE #c0c0c0
                    }
                }
                else if (i == 2)
                {
                    foreach (Text child in highscoreEntries[i].GetComponentsInChildren<Text>())
                    {
                        child.color = new Color32(177, 86, 15, 255);    //BRONZE HORDE #b1560f
                    }
                }
            }

            localHighscoreEntries = new Transform[numOfEntriesPerColumn];
            // Right-panel rows are built only when that panel exists.
            if (useBothPanels)
            {
                for (int i = 0; i < numOfEntriesPerColumn; i++)
                {
                    GameObject textField = Instantiate(highscoreTextField, scorePanelRight);
                    localHighscoreEntries[i] = textField.transform;
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // The call results are created anew on each enable and bind the Steam replies to the
        // handlers below; GetLeaderBoard and the downloads need them to exist first.
        OnLeaderboardFindResultCallResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        OnLeaderboardScoresDownloaded_GlobalCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded_Global);
        OnLeaderboardScoresDownloaded_LocalCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded_Local);
        OnLeaderboardScoresDownloaded_FriendsCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded_Friends);
        OnLeaderboardUserScoreDownloadedCallResults = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardUserScoreDownloaded);

        if (loadLeaderboardOnEnable)
            GetLeaderBoard(leaderBoardName);
    }

    public void GetLeaderBoard(string leaderboardName)
    {
        // Only starts the lookup; the handle arrives later in OnLeaderboardFindResult.
        SteamAPICall_t SteamAPICall_Leaderboard = SteamUserStats.FindLeaderboard(leaderboardName);
        OnLeaderboardFindResultCallResult.Set(SteamAPICall_Leaderboard);
        print("SteamUserStats.FindLeaderboard(\"" + leaderboardName + "\") : " + SteamAPICall_Leaderboard);
    }

    public void DownloadUserRank()
    {
        //Gets your position
        CSteamID[] steamIDs = { SteamUser.GetSteamID() };
        // Requests only the local user's entry, so the result holds at most one row, which
        // OnLeaderboardUserScoreDownloaded reads at index 0.
        SteamAPICall_t handle_LeaderboardEntries = SteamUserStats.DownloadLeaderboardEntriesForUsers(m_SteamLeaderboard, steamIDs, steamIDs.Length);
        OnLeaderboardUserScoreDownloadedCallResults.Set(handle_LeaderboardEntries);
    }

    /// <summary>
    /// Sets highscore preference to Global and finds the global downloads
    /// </summary>
    public void DownloadLeaderBoard_Global()
    {
        // Saving the preference here means that the next find result reopens this same view.
        CarryoverInfo.Instance.gameplaySettings.highscorePreference = HighscorePreference.global;
        SaveSettings();

        int numOfEntries = numOfEntriesPerColumn;
        if (useBothPanels)
            numOfEntries *= 2;

        // Example: 5 rows per column with both panels requests ranks 1 to 10.
        SteamAPICall_t SteamAPICall_LeaderboardEntries = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, numOfEntries);
        OnLeaderboardScoresDownloaded_GlobalCallResult.Set(SteamAPICall_LeaderboardEntries);
    }

    /// <summary>
    /// Sets highscore preference to Local and finds the local downloads
    /// </summary>
    public void DownloadLeaderBoard_Local()
    {
        CarryoverInfo.Instance.gameplaySettings.highscorePreference = HighscorePreference.local;
        SaveSettings();

        float numOfEntries = numOfEntriesPerColumn;
        if (useBothPanels)
            numOfEntries *= 2;

        // The range is relative to the user, who is at 0. With 10 entries it runs from -5 to 4,
        // which is ten rows; with 5 it runs from -2 to 1, because both halves use integer
        // division.
        SteamAPICall_t SteamAPICall_LeaderboardEntries = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -((int)numOfEntries / 2), Mathf.CeilToInt(numOfEntries) / 2 - 1);
        OnLeaderboardScoresDownloaded_LocalCallResult.Set(SteamAPICall_LeaderboardEntries);
    }

    /// <summary>
    /// Sets highscore preference to Friends and finds the friends downloads
    /// </summary>
    public void DownloadLeaderBoard_Friends()
    {
        CarryoverInfo.Instance.gameplaySettings.highscorePreference = HighscorePreference.friends;
        SaveSettings();

        int numOfEntries = numOfEntriesPerColumn;
        if (useBothPanels)
            numOfEntries *= 2;

        SteamAPICall_t SteamAPICall_LeaderboardEntries = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 1, numOfEntries);
        OnLeaderboardScoresDownloaded_FriendsCallResult.Set(SteamAPICall_LeaderboardEntries);
    }

    /// <summary>
    /// Entry i goes to left row i, or to right row i minus numOfEntriesPerColumn once the left
    /// column is full.
    /// </summary>
    void PopulateEntries(SteamLeaderboardEntries_t m_SteamLeaderboardEntries, int entriesCount)
    {
        //Clear list
        int i;
        // Every row is cleared first, so a shorter result leaves no rows from the previous view.
        // Without a right panel, the upper half of this loop does nothing.
        for (i = 0; i < numOfEntriesPerColumn * 2; i++)
        {
            if (i < numOfEntriesPerColumn)
            {
                scorePanelLeft.GetChild(i).Find("Position").GetComponent<Text>().text = "";
                scorePanelLeft.GetChild(i).Find("Name").GetComponent<Text>().text = "";
                scorePanelLeft.GetChild(i).Find("Time").GetComponent<Text>().text = "";
            }
            else if (useBothPanels)
            {
                scorePanelRight.GetChild(i - numOfEntriesPerColumn).Find("Position").GetComponent<Text>().text = "";
                scorePanelRight.GetChild(i - numOfEntriesPerColumn).Find("Name").GetComponent<Text>().text = "";
                scorePanelRight.GetChild(i - numOfEntriesPerColumn).Find("Time").GetComponent<Text>().text = "";
            }
        }

        LeaderboardEntry_t leaderboardEntryDownloaded = new LeaderboardEntry_t();
        for (i = 0; i < entriesCount; i++)
        {
            // Entries beyond two columns are dropped. Without a right panel, entries from
            // numOfEntriesPerColumn onward are still read but shown nowhere.
            if (i >= numOfEntriesPerColumn * 2)
                break;

            // An entry that cannot be read leaves its row blank from the clearing pass.
            if (SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, i, out leaderboardEntryDownloaded, null, 0))
            {
                if (i < numOfEntriesPerColumn)
                {
                    // Shows Steam's global rank, not the row number, so in the around-user and
                    // friends views the numbers need not start at 1.
                    scorePanelLeft.GetChild(i).Find("Position").GetComponent<Text>().text = leaderboardEntryDownloaded.m_nGlobalRank + ".";
                    scorePanelLeft.GetChild(i).Find("Name").GetComponent<Text>().text = SteamFriends.GetFriendPersonaName(leaderboardEntryDownloaded.m_steamIDUser);
                    // Scores are in milliseconds: 83456 becomes 83.456 seconds before formatting.
                    scorePanelLeft.GetChild(i).Find("Time").GetComponent<Text>().text = TimeString(leaderboardEntryDownloaded.m_nScore / 1000.0f);
                }
                else if (useBothPanels)
                {
                    scorePanelRight.GetChild(i - numOfEntriesPerColumn).Find("Position").GetComponent<Text>().text = leaderboardEntryDownloaded.m_nGlobalRank + ".";
                    scorePanelRight.GetChild(i - numOfEntriesPerColumn).Find("Name").GetComponent<Text>().text = SteamFriends.GetFriendPersonaName(leaderboardEntryDownloaded.m_steamIDUser);
                    scorePanelRight.GetChild(i - numOfEntriesPerColumn).Find("Time").GetComponent<Text>().text = TimeString(leaderboardEntryDownloaded.m_nScore / 1000.0f);
                }
            }
        }
    }

    void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardFindResult_t.k_iCallback + " - LeaderboardFindResult] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_bLeaderboardFound);
        // When the board is not found, the old handle is kept and the downloads below still run
        // with it.
        if (pCallback.m_bLeaderboardFound != 0)
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;

        // Reopens whichever view was last chosen, and each download method saves that same
        // preference again.
        switch (CarryoverInfo.Instance.gameplaySettings.highscorePreference)
        {
            case HighscorePreference.global:
                DownloadLeaderBoard_Global();
                break;
            case HighscorePreference.local:
                DownloadLeaderBoard_Local();
                break;
            case HighscorePreference.friends:
                DownloadLeaderBoard_Friends();
                break;
        }
        // The user's own row is fetched on every find, whatever the view.
        DownloadUserRank();
    }
    /// <summary>
    /// The three download callbacks differ only in their log text; each hands its entries to
    /// PopulateEntries.
    /// </summary>
    void OnLeaderboardScoresDownloaded_Global(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardScoresDownloaded_t.k_iCallback + " - OnLeaderboardScoresDownloaded_Global] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_hSteamLeaderboardEntries + " -- " + pCallback.m_cEntryCount);
        PopulateEntries(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount);
    }
    void OnLeaderboardScoresDownloaded_Local(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardScoresDownloaded_t.k_iCallback + " - OnLeaderboardScoresDownloaded_Local] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_hSteamLeaderboardEntries + " -- " + pCallback.m_cEntryCount);
        PopulateEntries(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount);
    }
    void OnLeaderboardScoresDownloaded_Friends(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardScoresDownloaded_t.k_iCallback + " - LeaderboardScoresDownloaded_Friends] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_hSteamLeaderboardEntries + " -- " + pCallback.m_cEntryCount);
        PopulateEntries(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount);
    }

    void OnLeaderboardUserScoreDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        LeaderboardEntry_t leaderboardEntryDownloaded = new LeaderboardEntry_t();
        // Index 0 is the user's own entry, since DownloadUserRank asked for that single user; when
        // no entry can be read, the row is blanked.
        if (SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, 0, out leaderboardEntryDownloaded, null, 0))
        {
            yourScore.Find("Position").GetComponent<Text>().text = leaderboardEntryDownloaded.m_nGlobalRank + ". ";
            yourScore.Find("Name").GetComponent<Text>().text = SteamFriends.GetFriendPersonaName(leaderboardEntryDownloaded.m_steamIDUser);
            yourScore.Find("Time").GetComponent<Text>().text = TimeString(leaderboardEntryDownloaded.m_nScore / 1000.0f);
        }
        else
        {
            yourScore.Find("Position").GetComponent<Text>().text = "";
            yourScore.Find("Name").GetComponent<Text>().text = "";
            yourScore.Find("Time").GetComponent<Text>().text = "";
        }
    }

    /// <summary>
    /// Formats seconds for display; callers pass a score that has already been divided by 1000.
    /// </summary>
    public string TimeString(float time)
    {
        string timeText = "";
        if (useShortTimeFormat)
        {
            // The short format is minutes:seconds.milliseconds. Example: 83.45 gives "01:23.450".
            // Times of an hour or more show text instead.
            if (time < 3600.0f)
            {
                // Example of the boundary: 3599.9 gives "59:59.900", while 3600 switches to the
                // text instead.
                string minutes = Mathf.Floor((time % 3600.0f) / 60).ToString("00");
                string seconds = (time % 60).ToString("00.000");
                timeText = minutes + ":" + seconds;
            }
            else
            {
                timeText = "Hour or more";
            }
        }
        else
        {
            // Long format. Example: 3725.3 s gives "01:02:05.3". Hours wrap at 216000 s (60
            // hours). Rounded to the tenth shown first, so 59.97 carries into the next minute.
            time = Mathf.Round(time * 10) / 10;
            string hours = Mathf.Floor((time % 216000.0f) / 3600f).ToString("00");
            string minutes = Mathf.Floor((time % 3600.0f) / 60).ToString("00");
            string seconds = (time % 60).ToString("00.0");
            timeText = hours + ":" + minutes + ":" + seconds;
        }
        return timeText;
    }

    /// <summary>
    /// Persists the shared settings, which now hold the chosen highscore preference.
    /// </summary>
    void SaveSettings()
    {
        CarryoverInfo.Instance.SaveSettings();
    }
}
