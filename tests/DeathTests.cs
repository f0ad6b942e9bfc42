/*
 * Drives scenes through the engine loop to check what happens on death and retry. A hazard kill
 * updates three death counters, plays the death effects and reloads the level with the new Ralph
 * on the last reached checkpoint. The T key counts a death outside Level1, and the Level5, Level22
 * and Level9 save triggers decide what a reloaded level looks like. Each test calls Hub.NewGame,
 * boots the hub and builds its level in the callback passed to RalphScene.Load. It then advances
 * time with EngineLoop.Run, Step or RunUntil before reading the shared CarryoverInfo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 20: Ralph dies on hazards, the death counters, the respawn at the last checkpoint, the saved level states.</summary>
public class DeathTests
{
    /// <summary>
    /// Looked up afresh each time, because after a reload the player is a different object from the
    /// Ralph that died.
    /// </summary>
    private static GameObject Player()
    {
        return GameObject.FindGameObjectWithTag("Player");
    }

    [Fact]
    public void HazardKillsRalphAndHeComesBackAtTheLastCheckpoint()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2);
        Checkpoint checkpoint = null;
        // The build callback runs again when the level reloads, so checkpoint is reassigned to the
        // new level's Checkpoint; the assertion that checkpoint differs from reached depends on
        // this.
        RalphScene.Load("Level2", () =>
        {
            GameObject cp = RalphScene.Block("Checkpoint", new Vector2(0f, -2f), Vector2.one, "Untagged", true, 0);
            cp.AddComponent<SpriteRenderer>();
            cp.AddComponent<Animator>().enabled = false;
            checkpoint = cp.AddComponent<Checkpoint>();
            checkpoint.cpsprite = new[] { new Sprite("Off"), new Sprite("On") };
            // With the checkpoint at y = -2, the 0.5 offset puts the respawned Ralph at (0, -1.5,
            // 0), which is the position asserted after the reload.
            checkpoint.Set("spawnOffset", new Vector3(0f, 0.5f, 0f));
            // The drill is 4 units below the checkpoint, so Ralph falls from the origin through
            // the checkpoint first and only then onto the Lethal block.
            RalphScene.Block("Drill", new Vector2(0f, -6f), new Vector2(4f, 1f), "Lethal", true, 0);
            RalphScene.Ralph(Vector2.zero);
        });
        GameObject ralph = Player();
        // Keeps the first Checkpoint, because the callback overwrites checkpoint when the level is
        // rebuilt.
        Checkpoint reached = checkpoint;

        Assert.True(RalphScene.RunUntil(() => reached.active, 1f));
        Assert.True(hub.checkpointUsed);
        Assert.True(hub.audioManager.IsPlaying("Checkpoint"));
        // The sprite swap to "On" is read only after 0.2 seconds have run, not on the frame the
        // checkpoint activates.
        EngineLoop.Run(0.2f);
        Assert.Equal("On", reached.GetComponent<SpriteRenderer>().sprite.name);

        // He falls into the drill: counted, broken into pieces, faded out.
        Assert.True(RalphScene.RunUntil(() => ralph.CompareTag("Untagged"), 1f));
        // The all-time, per-level and per-run counters each go from 0 to 1 on this single death.
        Assert.Equal(1, hub.deathsAlltime);
        Assert.Equal(1, hub.deathsLevel);
        Assert.Equal(1, hub.deathsThisRun);
        Assert.True(hub.audioManager.IsPlaying("Die"));
        // By the time the tag turns Untagged, the controller is already off and both the pieces
        // child and the FadeDeath image are showing.
        Assert.False(ralph.GetComponent<RalphController>().enabled);
        Assert.True(ralph.transform.Find("RalphPieces").gameObject.activeSelf);
        Assert.True(GameObject.Find("FadeDeath").GetComponent<Image>().enabled);

        // The level reloads; the reached checkpoint outlives it, puts the new Ralph on itself and goes.
        Assert.True(RalphScene.RunUntil(() => Player() != null && Player() != ralph, 1f));
        Assert.Equal(new Vector3(0f, -1.5f, 0f), Player().transform.position);
        // One more frame is stepped before reached is checked. Unity's == null is true for a
        // destroyed object, so this shows the old checkpoint is gone.
        EngineLoop.Step(1f / 60f);
        Assert.True(reached == null);
        Assert.True(checkpoint != null && checkpoint != reached);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        // doFade is expected to be false once the new Ralph stands in the level.
        Assert.False(hub.doFade);
    }

    [Fact]
    public void RestartButtonDiesAnywhereButLevel1()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2);
        RalphScene.Load("Level2", () => RalphScene.Ralph(Vector2.zero));
        // Holding T for a single frame in Level2 counts one death, yet the Die sound does not
        // play.
        Input.SetKey(KeyCode.T, true);
        EngineLoop.Step(1f / 60f);
        Input.SetKey(KeyCode.T, false);
        Assert.Equal(1, hub.deathsThisRun);
        Assert.False(hub.audioManager.IsPlaying("Die"));

        // currentLevel is set to 1 to match the Level1 scene. With T held for half a second, the
        // run count stays at 1 and the named Ralph is still the player, so no restart happened.
        hub.currentLevel = 1;
        RalphScene.Load("Level1", () => RalphScene.Ralph(Vector2.zero, "TestRalph"));
        Input.SetKey(KeyCode.T, true);
        EngineLoop.Run(0.5f);
        Assert.Equal(1, hub.deathsThisRun);
        Assert.Equal("TestRalph", Player().name);
    }

    [Fact]
    public void Level5StateIsSavedOnlyPastAPressedButton()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(5);
        Lvl2Button1 button = null;
        RalphScene.Load("Level5", () =>
        {
            button = RalphScene.Block("Button", new Vector2(10f, 0f), Vector2.one, "Untagged", false, 0).AddComponent<Lvl2Button1>();
            // Both save triggers watch the same button. Ralph falls through SaveA at y = -2 while
            // the button is up, and reaches SaveB at y = -6 only after the button is pressed.
            RalphScene.Block("SaveA", new Vector2(0f, -2f), Vector2.one, "Untagged", true, 0).AddComponent<lvl5savestate>().leButton = button.gameObject;
            RalphScene.Block("SaveB", new Vector2(0f, -6f), Vector2.one, "Untagged", true, 0).AddComponent<lvl5savestate>().leButton = button.gameObject;
            RalphScene.Ralph(Vector2.zero);
        });
        // After 0.6 s Ralph is below y = -2.5, past SaveA, and lvl5State is still false because
        // the button was up.
        EngineLoop.Run(0.6f);
        Assert.True(Player().transform.position.y < -2.5f);
        Assert.False(hub.lvl5State);

        // A crate lands on the button before Ralph reaches the second trigger.
        GameObject crate = RalphScene.Block("Crate", new Vector2(10f, 0.8f), Vector2.one, "Untagged", false, 0);
        // With gravity off, the crate stays where it is placed: at y = 0.8 its unit box overlaps
        // the unit button at y = 0.
        crate.AddComponent<Rigidbody2D>().gravityScale = 0f;
        // Two physics steps run before isDown is read.
        EngineLoop.Step(1f / 60f);
        EngineLoop.Step(1f / 60f);
        Assert.True(button.isDown);
        Assert.True(RalphScene.RunUntil(() => hub.lvl5State, 1f));

        // Lifting the crate to y = 5 takes it off the button, and isDown returns to false.
        crate.transform.position = new Vector3(10f, 5f, 0f);
        EngineLoop.Run(0.1f);
        Assert.False(button.isDown);
    }

    [Fact]
    public void Boss2SaveStatesPutTheBossBackAfterARetry()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(22);
        GameObject trigger1 = null;
        GameObject platform = null;
        // Kept as a delegate so the same layout is built on every Load of Level22. trigger1 and
        // platform are reassigned on each build, so after a reload they refer to the new level's
        // objects.
        System.Action build = () =>
        {
            GameObject boss = TestScene.Make("TheBoss", typeof(BossMove));
            RalphScene.Child(boss, "Sprite", typeof(SpriteRenderer), typeof(Animator));
            BossMove move = boss.GetComponent<BossMove>();
            move.crosshair = RalphScene.Prefab("Crosshair");
            // middle and startPos0 share one Transform.
            move.middle = move.startPos0 = new GameObject("Middle").transform;
            move.sigte = new GameObject("Sigte");
            boss.SetActive(true);

            trigger1 = new GameObject("BossTrigger1");
            // Save1 at y = -2 is reached on the first load. Save2 at y = -200 is out of reach, so
            // hub.boss2save2 is set by hand later.
            Boss2SaveState1 save1 = RalphScene.Block("Save1", new Vector2(0f, -2f), Vector2.one, "Untagged", true, 0).AddComponent<Boss2SaveState1>();
            save1.placeToMove = new GameObject("BossPlace1").transform;
            save1.placeToMove.position = new Vector3(50f, 0f, 0f);
            save1.triggerToDestroy = trigger1;

            platform = new GameObject("Platform");
            Boss2savestate2 save2 = RalphScene.Block("Save2", new Vector2(0f, -200f), Vector2.one, "Untagged", true, 0).AddComponent<Boss2savestate2>();
            save2.placeToMove = new GameObject("BossPlace2").transform;
            save2.placeToMove.position = new Vector3(90f, 0f, 0f);
            save2.platformToMove = platform;
            save2.triggerToDestroy = new GameObject("BossTrigger2");
            RalphScene.Ralph(Vector2.zero);
        };
        RalphScene.Load("Level22", build);
        // On the first pass the save only records boss2save1; the boss stays at the origin.
        Assert.True(RalphScene.RunUntil(() => hub.boss2save1, 1f));
        Assert.Equal(Vector3.zero, GameObject.Find("TheBoss").transform.position);

        // A retry with the first save: the boss waits at its place and starts on Ralph a second later.
        RalphScene.Load("Level22", build);
        // One frame after the reload, the boss has been moved to BossPlace1 at x = 50 and
        // BossTrigger1 has been destroyed.
        EngineLoop.Step(1f / 60f);
        BossMove theBoss = GameObject.Find("TheBoss").GetComponent<BossMove>();
        Assert.Equal(new Vector3(50f, 0f, 0f), theBoss.transform.position);
        Assert.True(trigger1 == null);
        // 1.05 s covers the one-second wait, after which the boss has Ralph's transform as its
        // player and rotates.
        EngineLoop.Run(1.05f);
        Assert.Same(Player().transform, theBoss.player);
        Assert.True(theBoss.doRotate);

        // With the second save too, the later one wins and also moves the platform.
        hub.boss2save2 = true;
        // With both flags set, the boss ends at BossPlace2 (x = 90) instead of x = 50, and this
        // time BossTrigger1 survives.
        RalphScene.Load("Level22", build);
        EngineLoop.Step(1f / 60f);
        Assert.Equal(new Vector3(90f, 0f, 0f), GameObject.Find("TheBoss").transform.position);
        Assert.Equal(new Vector3(315.5f, -31.5f, 0f), platform.transform.position);
        Assert.False(trigger1 == null);
    }

    [Fact]
    public void RisingWaterIsSetBackAndStoppedByTheCheckpointTriggers()
    {
        Hub.NewGame();
        RalphScene.Boot(9);
        GameObject water = null;
        WaterHasReachedCP mark = null;
        RalphScene.Load("Level9", () =>
        {
            // The water starts 30 units down. MovePlatform raises it at 2 units per second, and
            // gravity is off so only that movement changes its height.
            water = RalphScene.Block("Water", new Vector2(0f, -30f), new Vector2(30f, 2f), "Untagged", false, 0);
            water.AddComponent<Rigidbody2D>().gravityScale = 0f;
            MovePlatform rise = water.AddComponent<MovePlatform>();
            rise.direction = Vector2.up;
            rise.speed = 2f;
            water.AddComponent<HasReachedCP>();

            // The mark at y = -9 is both MoveWater1's destination and a WaterHasReachedCP whose
            // hasReached turns true when the water gets there.
            mark = RalphScene.Block("WaterMark", new Vector2(10f, -9f), Vector2.one, "Untagged", true, 0).AddComponent<WaterHasReachedCP>();
            mark.water = water;
            // MoveWater1 sits at Ralph's start, so it fires at once.
            MoveWater first = RalphScene.Block("MoveWater1", Vector2.zero, Vector2.one, "Untagged", true, 0).AddComponent<MoveWater>();
            first.water = water;
            first.moveHere = mark.transform;

            Transform lastMark = new GameObject("LastMark").transform;
            lastMark.position = new Vector3(0f, -7f, 0f);
            // MoveWater2 at y = -4 is reached as Ralph falls. It has lastPart set and a
            // checkpoint, and it sends the water to LastMark at y = -7.
            MoveWater last = RalphScene.Block("MoveWater2", new Vector2(0f, -4f), Vector2.one, "Untagged", true, 0).AddComponent<MoveWater>();
            last.water = water;
            last.moveHere = lastMark;
            last.checkpoint = new GameObject("Checkpoint2").transform;
            last.lastPart = true;
            RalphScene.Ralph(Vector2.zero);
        });

        // Ralph at the first trigger: the water jumps up to the mark, which then sees it.
        EngineLoop.Run(0.1f);
        // After 0.1 s the water is between -9 and -8.7, that is -9 plus about 0.2 units of rise at
        // 2 units per second.
        Assert.InRange(water.transform.position.y, -9f, -8.7f);
        Assert.True(mark.hasReached);

        // The last trigger stops the water half a unit over its mark.
        Assert.True(RalphScene.RunUntil(() => water.GetComponent<MovePlatform>().wait, 1f));
        // Stopped at -6.5, half a unit above LastMark's -7; the extra 0.5 s shows it no longer
        // rises.
        Assert.Equal(-6.5f, water.transform.position.y, 3);
        EngineLoop.Run(0.5f);
        Assert.Equal(-6.5f, water.transform.position.y, 3);
    }
}
