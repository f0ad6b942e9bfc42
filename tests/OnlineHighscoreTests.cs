/*
 * Runs the highscore scripts against a local dreamlo-style server and checks what they upload,
 * rank and display. xUnit builds a new instance for each test, so the constructor and Dispose
 * start the server and map the dreamlo host to it through WWW_HOSTS for every test, then undo
 * both. Put and Get talk to that server directly to seed and read entries. The game's scripts are
 * driven frame by frame through Until, because their requests are real HTTP. Script, EndRun and
 * Row build the scene objects the scripts expect, and Line and Rows read back the rows they fill.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineHighscoreTests : IDisposable
{
    /// <summary>
    /// One client is shared by all instances; it only seeds and reads the board.
    /// </summary>
    private static readonly HttpClient client = new HttpClient();
    private readonly int port;

    public OnlineHighscoreTests()
    {
        // Start(0) returns the port the server listens on, which every URL below uses.
        port = DreamloServer.Start(0);
        Environment.SetEnvironmentVariable("WWW_HOSTS", "dreamlo.com=127.0.0.1:" + port);
    }

    public void Dispose()
    {
        DreamloServer.Stop();
        Environment.SetEnvironmentVariable("WWW_HOSTS", null);
    }

    /// <summary>A run already on the dreamlo board (name_guid), stored as the game stores it (100000 - seconds).</summary>
    private void Put(string nameWithGuid, int seconds)
    {
        // A 250 s run is stored as 99750, so the fastest run has the largest score; Wait blocks
        // until the entry is on the board.
        client.GetStringAsync("http://127.0.0.1:" + port + "/lb/code/add/" + Uri.EscapeDataString(nameWithGuid) + "/" + (100000 - seconds)).Wait();
    }

    private string Get(string nameWithGuid)
    {
        // Returns the entry as one pipe-separated line starting with the name and score, or an
        // empty string once the name is gone.
        return client.GetStringAsync("http://127.0.0.1:" + port + "/lb/code/pipe-get/" + Uri.EscapeDataString(nameWithGuid)).Result;
    }

    /// <summary>Steps frames until the condition holds (the requests are real HTTP, so real time passes too).</summary>
    private static void Until(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Gives up after five seconds of real time, and the assertion after the loop then fails
        // the test; each pass advances the engine 1/60 s and sleeps 2 ms so the server can answer.
        while (!done() && watch.ElapsedMilliseconds < 5000)
        {
            EngineLoop.Step(1f / 60f);
            Thread.Sleep(2);
        }
        Assert.True(done());
    }

    private static GameObject Row(string name)
    {
        GameObject row = new GameObject(name);
        foreach (string part in new[] { "Position", "Name", "Time" })
        {
            GameObject child = new GameObject(part);
            child.AddComponent<Text>();
            child.transform.SetParent(row.transform);
        }
        return row;
    }

    private static string Text(Transform row, string part)
    {
        return row.Find(part).GetComponent<Text>().text;
    }

    /// <summary>The highscore scene's "Script" object; its HighScores becomes the hub's highscoreRef.</summary>
    private static HighScores Script(CarryoverInfo hub, params Transform[] panels)
    {
        // Four rows are shown, and the row prefab has Position, Name and Time text children, which
        // Line reads back.
        GameObject go = TestScene.Make("Script", typeof(HighScores));
        go.GetComponent<HighScores>().Set("numOfScoresToShow", 4).Set("scorePanel", panels).Set("highscoreTextField", EngineLoop.MakePrefab(Row("Row")));
        go.SetActive(true);
        hub.highscoreRef = go.GetComponent<HighScores>();
        return hub.highscoreRef;
    }

    /// <summary>The end of a run: the run timer stopped at the given time and the ending scene's SendHighscore woken.</summary>
    private static SendHighscore EndRun(CarryoverInfo hub, float runSeconds)
    {
        hub.timerManager.runTimer.time = runSeconds;
        hub.timerManager.runTimer.initiated = true;
        // The whole-second total is truncated: 250.4 gives 250, which reaches the board as 100000
        // - 250 = 99750.
        hub.totalSeconds = (int)runSeconds;
        // The email prompt starts hidden, holding the input field and a Text child.
        GameObject prompt = new GameObject("EmailPrompt");
        GameObject mail = new GameObject("MailInputField");
        mail.AddComponent<InputField>();
        mail.transform.SetParent(prompt.transform);
        new GameObject("Text").AddComponent<Text>().transform.SetParent(prompt.transform);
        prompt.SetActive(false);
        GameObject go = TestScene.Make("Ending", typeof(SendHighscore));
        SendHighscore send = go.GetComponent<SendHighscore>();
        send.timerText = new GameObject("Timer").AddComponent<Text>();
        send.placementText = new GameObject("Placement").AddComponent<Text>();
        send.emailPromptField = prompt;
        go.SetActive(true);
        // One frame runs the ending script's start-up so its upload begins.
        EngineLoop.Step(1f / 60f);
        return send;
    }

    private static string Line(Transform row)
    {
        // An unfilled row reads as a single space, which is what the waits below test against.
        return Text(row, "Position") + Text(row, "Name") + " " + Text(row, "Time");
    }

    private static List<string> Rows(params Transform[] panels)
    {
        List<string> rows = new List<string>();
        foreach (Transform panel in panels)
        {
            // Panels are read in the order given and each panel's rows top to bottom, so the
            // result is board order only if the panels split the board that way.
            for (int i = 0; i < panel.childCount; i++)
            {
                rows.Add(Line(panel.GetChild(i)));
            }
        }
        return rows;
    }

    [Fact]
    public void RunEndUploadsTheTimeShowsThePlaceAndAsksTheTopThreeForAnEmail()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.playerName = "Zed";
        // The board before the run has 200 s, 300 s and 400 s, so the player's 250 s comes second.
        Put("Ann_1", 200);
        Put("Bob_2", 300);
        Put("Cid_3", 400);
        HighScores script = Script(hub, new GameObject("Panel").transform);

        SendHighscore send = EndRun(hub, 250.4f);
        // Waits until the position result leaves -1, then one more frame lets the ending scene
        // show it.
        Until(() => script.uploadAndGetPositionResult != -1);
        EngineLoop.Step(1f / 60f);

        // 250 s shows as 00:04:10, and second place is within the top three, so the email prompt
        // opens.
        Assert.Equal("00:04:10", send.timerText.text);
        Assert.Equal("You're currently the 2nd fastest.", send.placementText.text);
        Assert.True(send.emailPromptField.activeSelf);
        Assert.StartsWith("Zed_" + hub.uniqueID + "|99750|", Get("Zed_" + hub.uniqueID));

        send.emailPromptField.transform.Find("MailInputField").GetComponent<InputField>().text = "zed@example.com";
        send.SubmitEmailForFirst();
        Until(() => !send.emailPromptField.activeSelf);
        // After submitting, the same entry keeps its score and carries the email in its fourth
        // field.
        Assert.StartsWith("Zed_" + hub.uniqueID + "|99750|0|zed@example.com|", Get("Zed_" + hub.uniqueID));
    }

    [Fact]
    public void ListShowsBestFirstAndANameChangeMovesThePlayersEntry()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        // A name may hold '_' itself; three panels don't divide the four rows.
        hub.playerName = "Zed_Z";
        Put("Ann_1", 200);
        Put("Bob_2", 300);
        Put("Cid_3", 400);
        Transform[] panels = { new GameObject("Left").transform, new GameObject("Middle").transform, new GameObject("Right").transform };
        // The entry's key is the full name, an '_', then the unique ID, so the name's own '_' must
        // stay part of the name when the list splits the key.
        Put("Zed_Z_" + hub.uniqueID, 250);
        HighScores script = Script(hub, panels);

        Transform yourScore = Row("YourScore").transform;
        GameObject list = TestScene.Make("List", typeof(DownloadAndDisplay));
        list.SetActive(true);
        // Waits until both the player's own row and the fourth row, the second in the right panel,
        // hold text.
        Until(() => Line(yourScore) != " " && Line(panels[2].GetChild(1)) != " ");
        // Four rows over three panels go one, one and two: the left holds first place, the middle
        // holds the player, the right holds the last two.
        Assert.Equal(new[] { "1. Ann 0:03:20", "2. Zed_Z 0:04:10", "3. Bob 0:05:00", "4. Cid 0:06:40" }, Rows(panels));
        Assert.Equal("2. Zed_Z 0:04:10", Line(yourScore));
        // Only the player's name gets an Outline, both in the list and in its own row.
        Assert.NotNull(panels[1].GetChild(0).Find("Name").GetComponent<Outline>());
        Assert.NotNull(yourScore.Find("Name").GetComponent<Outline>());
        Assert.Null(panels[0].GetChild(0).Find("Name").GetComponent<Outline>());

        // The name field's button in the highscore list renames at once.
        InputField field = new GameObject("NameField").AddComponent<InputField>();
        field.text = "Max";
        script.ChangeScoreUsernameButton(field);
        // userNameChanged turns 1 once the rename's requests finish; the old entry is then gone
        // and the new one keeps 99750.
        Until(() => script.userNameChanged == 1);
        Assert.Equal("Max", hub.playerName);
        Assert.Equal("", Get("Zed_Z_" + hub.uniqueID));
        Assert.StartsWith("Max_" + hub.uniqueID + "|99750|", Get("Max_" + hub.uniqueID));

        // The settings' name changer only notes the change; the next highscore scene moves the entry.
        field.text = "Neo";
        new GameObject("Changer").AddComponent<HighscoreNameChanger>().ChangeScoreUsernameButton(field);
        // The hub now holds the name to move from, and the board is not touched yet.
        Assert.Equal("Max", hub.oldUsername);
        HighScores next = Script(hub, new GameObject("Panel2").transform);
        // The next scene's first frame sees the hub flag, moves the entry from Max to Neo and
        // clears the flag.
        EngineLoop.Step(1f / 60f);
        Until(() => next.userNameChanged == 1);
        Assert.False(hub.userNameChanged);
        Assert.Equal("", Get("Max_" + hub.uniqueID));
        Assert.StartsWith("Neo_" + hub.uniqueID + "|99750|", Get("Neo_" + hub.uniqueID));
    }

    [Fact]
    public void RunEndSharesOnGlobalstatsAndTheBoardShowsTheRanksAroundThePlayer()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.playerName = "Zed";
        string[] others = { "Ann", "Bob", "Cid", "Dan", "Eve", "Fay", "Gus", "Hal" };
        for (int i = 0; i < others.Length; i++)
        {
            // Ann 100 s, Bob 200 s .. Hal 800 s: the player's 450.5 s comes fifth.
            new GlobalstatsIO().share("", others[i], new Dictionary<string, string> { { "speedrun", ((i + 1) * 100000).ToString() } });
        }
        Script(hub, new GameObject("Panel").transform);

        EndRun(hub, 450.5f);
        // Ending the run stops the run timer.
        Assert.False(hub.timerManager.runTimer.initiated);

        Transform top = new GameObject("Top").transform;
        Transform local = new GameObject("Local").transform;
        Transform yourScore = Row("YourScore").transform;
        GameObject go = TestScene.Make("Globalstats", typeof(GlobalstatsHighscore));
        go.GetComponent<GlobalstatsHighscore>().Set("topScorePanel", top).Set("localScorePanel", local).Set("yourScore", yourScore)
            .Set("highscoreTextField", EngineLoop.MakePrefab(Row("Row")));
        go.SetActive(true);

        // The top panel shows ranks 1 to 7 and the local panel ranks 2 to 8, three places on each
        // side of the player's fifth; 450.5 s displays as 00:07:30.5.
        Assert.Equal(new[] { "1. Ann 00:01:40.0", "2. Bob 00:03:20.0", "3. Cid 00:05:00.0", "4. Dan 00:06:40.0", "5. Zed 00:07:30.5", "6. Eve 00:08:20.0", "7. Fay 00:10:00.0" }, Rows(top));
        Assert.Equal(new[] { "2. Bob 00:03:20.0", "3. Cid 00:05:00.0", "4. Dan 00:06:40.0", "5. Zed 00:07:30.5", "6. Eve 00:08:20.0", "7. Fay 00:10:00.0", "8. Gus 00:11:40.0" }, Rows(local));
        Assert.Equal("5. Zed 00:07:30.5", Line(yourScore));
        // Child 3 of the local panel is rank 5, the player's row.
        Assert.NotNull(local.GetChild(3).Find("Name").GetComponent<Outline>());
    }
}
