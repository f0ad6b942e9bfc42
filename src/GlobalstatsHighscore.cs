/*
 * Fills two leaderboard panels and a separate player row from GlobalstatsIO under the name
 * "speedrun". Awake builds seven rows from the prefab under each panel once and tints the first
 * three global rows. Each OnEnable then fetches the top seven and a board of ranks around the
 * player. It writes rank, name and a time converted from milliseconds into rows picked by child
 * index, and outlines the player's entries. The outlines list keeps every Outline that is added,
 * so the next OnEnable can remove them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalstatsHighscore : MonoBehaviour {

    [SerializeField] private Transform topScorePanel;
    [SerializeField] private Transform localScorePanel;
    [SerializeField] private Transform yourScore;
    [SerializeField] private GameObject highscoreTextField;

    private Transform[] highscoreEntries;
    private Transform[] localHighscoreEntries;
    private List<Outline> outlines = new List<Outline>();

    private void Awake() {
        highscoreEntries = new Transform[7]; // 7 shown entries
        for (int i = 0; i < 7; i++)
        {
            // OnEnable finds rows with GetChild(i), which matches these rows only while the panel
            // holds no other children ahead of them.
            GameObject go = Instantiate(highscoreTextField, topScorePanel);
            highscoreEntries[i] = go.transform;
            // change colour of 1st,2nd and 3rd place text
            if (i == 0)
            {
                foreach (var text in highscoreEntries[i].GetComponentsInChildren<Text>())
                    text.color = new Color32(249, 166, 0, 255);
            }
            else if (i == 1)
            {
                foreach (var text in highscoreEntries[i].GetComponentsInChildren<Text>())
                    text.color = new Color32(192, 192, 192, 255);
            }
            else if (i == 2)
            {
                foreach (var text in highscoreEntries[i].GetComponentsInChildren<Text>())
                    text.color = new Color32(177, 86, 15, 255);
            }
            
        }
        
        localHighscoreEntries = new Transform[7]; // 3 above and 3 belove yourself
        for (int i = 0; i < 7; i++)
        {
            GameObject go = Instantiate(highscoreTextField, localScorePanel);
            localHighscoreEntries[i] = go.transform;
        }

        
    }

    void OnEnable()
    {
        GlobalstatsIO stats = new GlobalstatsIO();
        string game_object_name = "speedrun";
        
        int n_entries = 7;
        GlobalstatsIO_Leaderboard top7 = stats.getLeaderboard(game_object_name, n_entries);

        // The loop runs over what came back, not over 7, so if fewer entries arrive, the leftover
        // rows keep the text they had.
        for (int i = 0; i < top7.data.Length; i++)
        {
            topScorePanel.GetChild(i).Find("Position").GetComponent<Text>().text = top7.data[i].rank + ". ";
            topScorePanel.GetChild(i).Find("Name").GetComponent<Text>().text =  top7.data[i].name;
            topScorePanel.GetChild(i).Find("Time").GetComponent<Text>().text = (TimeString(float.Parse(top7.data[i].value) / 1000)); // from miliseconds to seconds
        }

        GlobalstatsIO_LocalLeaderboard localBoard = stats.getLocalLeaderboard(game_object_name, GlobalstatsIO.statistic_id);
        int n_better_ranks = localBoard.better_ranks.data.Length;
        // Keeps at most the three better ranks nearest the player. With 5 better ranks, offset is
        // 2 and real_better_ranks is 3, so entries 2 to 4 fill rows 0 to 2. With 1 better rank,
        // offset is 0 and only row 0 is filled.
        int offset = Mathf.Max(n_better_ranks - 3 , 0);
        int real_better_ranks = n_better_ranks - offset;
        if(n_better_ranks > 0)
        {
            for (int i = 0; i < real_better_ranks; i++)
            {
                localScorePanel.GetChild(i).Find("Position").GetComponent<Text>().text = localBoard.better_ranks.data[i + offset].rank + ". ";
                localScorePanel.GetChild(i).Find("Name").GetComponent<Text>().text = localBoard.better_ranks.data[i + offset].name;
                localScorePanel.GetChild(i).Find("Time").GetComponent<Text>().text = (TimeString(float.Parse(localBoard.better_ranks.data[i + offset].value) / 1000)); // from miliseconds to seconds
            }
        }

        // The player's row sits directly after the shown better ranks, at row 0 to 3 depending on
        // how many there were.
        localScorePanel.GetChild(real_better_ranks).Find("Position").GetComponent<Text>().text = localBoard.user_rank.rank + ". ";
        localScorePanel.GetChild(real_better_ranks).Find("Name").GetComponent<Text>().text = localBoard.user_rank.name;
        localScorePanel.GetChild(real_better_ranks).Find("Time").GetComponent<Text>().text = (TimeString(float.Parse(localBoard.user_rank.value) / 1000)); // from miliseconds to seconds
        // The outlines of an earlier opening go first, so only the player's rows of this one are outlined.
        foreach (Outline outline in outlines)
            Destroy(outline);
        outlines.Clear();
        // n_better_ranks - offset equals real_better_ranks, so this outlines the player's row just
        // written.
        OutlineScore(localScorePanel.GetChild(n_better_ranks - offset));


        yourScore.Find("Position").GetComponent<Text>().text = localBoard.user_rank.rank + ". ";
        yourScore.Find("Name").GetComponent<Text>().text = localBoard.user_rank.name;
        yourScore.Find("Time").GetComponent<Text>().text = (TimeString(float.Parse(localBoard.user_rank.value) / 1000)); // from miliseconds to seconds
        OutlineScore(yourScore);
        // When there are no worse ranks, the rows after the player's keep their earlier text.
        if (localBoard.worse_ranks.data.Length != 0)
        {
            // Worse ranks start on the row after the player; the first three, the ones nearest the
            // player, are shown.
            for (int i = 0; i < Mathf.Min(localBoard.worse_ranks.data.Length, 3); i++)
            {
                // Rows run up to real_better_ranks + 3, which is at most 6, so the seven rows from
                // Awake are enough.
                localScorePanel.GetChild(i + real_better_ranks+1).Find("Position").GetComponent<Text>().text = localBoard.worse_ranks.data[i].rank + ". ";
                localScorePanel.GetChild(i + real_better_ranks+1).Find("Name").GetComponent<Text>().text = localBoard.worse_ranks.data[i].name;
                localScorePanel.GetChild(i + real_better_ranks+1).Find("Time").GetComponent<Text>().text = (TimeString(float.Parse(localBoard.worse_ranks.data[i].value) / 1000)); // from miliseconds to seconds
            }
        }

    }

    void OutlineScore(Transform transform)
    {
        Color outlineColor = new Color(0,0,0.7f);
        OutlineScore(transform, outlineColor);   
    }
    void OutlineScore(Transform transform, Color color)
    {
        // Iterating a Transform visits only its direct children, so each child of the row gets its
        // own Outline, offset by (2.5, -2), and each one is stored for removal.
        foreach (Transform child in transform)
        {
            Outline outline = child.gameObject.AddComponent<Outline>();
            outline.effectColor = color;
            outline.effectDistance = new Vector2(2.5f, -2);
            outlines.Add(outline);
            
        }
    }

    public string TimeString(float time)
    {
        string outString;
        // Builds hh:mm:ss.s from seconds; 3725.4 gives "01:02:05.4". Hours wrap at 60. Rounded to
        // the tenth shown first, so 59.97 carries into the next minute.
        time = Mathf.Round(time * 10) / 10;
        // Taking the remainder by 216000, which is 60 hours in seconds, before dividing by 3600 is
        // what makes the hours wrap.
        outString = Mathf.Floor((time % 216000) / 3600).ToString("00");
        outString += ":" + Mathf.Floor((time % 3600) / 60).ToString("00");
        outString += ":" + (time % 60).ToString("00.0");

        return outString;
    }

}
