/*
 * Builds the final boss arena by hand and steps it frame by frame to check the boss's states, its
 * hit-point phases and the ending. Build connects FinalBossState, BossFinalHP, MakePlatformsFall,
 * the wall triggers, the Intermission trigger and EndScript to shared platforms and objects. Ralph
 * waits at Away, and Hit touches him to the boss and then puts him back. Tests preset hpStart, the
 * phase counters and doOnce so that one hit jumps to the phase under test. They then watch
 * currentState, the platforms' wait flags and their indicators.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = FinalBossState.BossState;

public class FinalBossTests
{
    GameObject player;
    GameObject boss;
    FinalBossState state;
    BossFinalHP hp;
    MovePlatform[] left = new MovePlatform[3];
    MovePlatform[] right = new MovePlatform[3];
    MovePlatform door;
    MovePlatform fallingRoof;
    /// <summary>
    /// Far above the arena, where Ralph touches nothing between hits.
    /// </summary>
    static readonly Vector3 Away = new Vector3(0, 30, 0);

    /// <summary>The boss walks left from the origin between its walls at x = ±10; the Intermission
    /// trigger is at x = -6, three roof pieces a side at y = 12, the end roof at y = 16.</summary>
    CarryoverInfo Build()
    {
        Hub.NewGame();
        // Set before Boot; the last test reads achievements and a leaderboard.
        SteamStandIn.ClientRunning = true;
        CarryoverInfo hub = Hub.Boot();
        new GameObject("Pooler").AddComponent<ObjectPooler>();

        GameObject cameraGroup = TestScene.Make("CameraGroup", typeof(SmoothFollow2D));
        GameObject cam = Arena.Obj("Main Camera", 0, 0, cameraGroup.transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameObject fx = Arena.Prefab(TestScene.Make("Fx"));
        player = TestScene.Make("Ralph", typeof(CamShakeSimple), typeof(BezierRalph), typeof(RalphController), typeof(PlayerDie));
        player.tag = "Player";
        player.transform.position = Away;
        Arena.Body(player);
        player.GetComponent<CamShakeSimple>().Box(1, 1, false);
        RalphController ralph = player.GetComponent<RalphController>();
        ralph.cameraGroup = Arena.Prefab(cameraGroup);
        ralph.Set("pushParticles", fx).Set("jumpEffect", fx).Set("dustParticles", fx).Set("GroundCrumbleParticles", fx);
        // The controller and PlayerDie are disabled before activation; the test moves Ralph only
        // by setting his position.
        ralph.enabled = player.GetComponent<PlayerDie>().enabled = false;
        player.SetActive(true);

        for (int i = 0; i < 3; i++)
        {
            // Roof pieces sit at y = 12, the left ones at x = -8, -6, -4 and the right ones at 8,
            // 6, 4. Index 0 is the outermost, and each piece moves down when released.
            left[i] = Arena.Platform("RoofLeft" + i, -8 + 2 * i, 12, Vector2.down);
            right[i] = Arena.Platform("RoofRight" + i, 8 - 2 * i, 12, Vector2.down);
        }
        // The door, left of the left boss wall, moves up when opened.
        door = Arena.Platform("InterDoor", -11, 0, Vector2.up);
        fallingRoof = Arena.Platform("FallingRoof", 0, 16, Vector2.down);
        EndScript end = Arena.Obj("End", 0, 0).AddComponent<EndScript>();
        end.fallingRoofEnd = fallingRoof;
        end.roof = Arena.Obj("Roof", 0, 16);
        end.fallingroofGrp = Arena.Obj("RoofGroup", 0, 14);

        boss = TestScene.Make("TheBoss", typeof(SpriteRenderer), typeof(Animator), typeof(MakePlatformsFall), typeof(FinalBossState));
        boss.tag = "Boss3";
        Arena.Body(boss);
        state = boss.GetComponent<FinalBossState>().Box(2, 2, false);
        state.Set("cross", Arena.Prefab(TestScene.Make("Cross", typeof(SpriteRenderer), typeof(CrossLastBoss))));
        state.interDoor = door;
        MakePlatformsFall roof = boss.GetComponent<MakePlatformsFall>();
        roof.platformsInOrder = left;
        roof.platformsTwo = right;
        // Empty random arrays leave only the two ordered sides to drop.
        roof.randomPlatforms = roof.randomPlatforms2 = new MovePlatform[0];

        GameObject heart = Arena.Obj("HP", 0, 0, boss.transform);
        Arena.Obj("Impact", 0, 0, heart.transform).AddComponent<Animator>();
        Arena.Obj("HitAni", 0, 2, heart.transform);
        hp = heart.AddComponent<BossFinalHP>().Box(2, 2);
        hp.bossTransform = boss.transform;
        hp.endScript = end;
        GameObject energy = Arena.Obj("Energy", 0, 0);
        // Eight energy pips under bossEnergyRef; the first goes inactive on the first hit.
        for (int i = 0; i < 8; i++)
        {
            Arena.Obj("Pip" + i, 0, 0, energy.transform);
        }
        hp.Set("bossEnergyRef", energy.transform).Set("heartLightning", Arena.Obj("HeartLightning", 0, 0)).Set("heartPulse", Arena.Obj("Heart", 0, 0).AddComponent<Animator>());
        hp.speedplatformToDestroy = Arena.Obj("SpeedPlatform", 0, -5);
        // The side walls at x = ±12 lie outside the boss walls at ±10; at the end they become
        // triggers that break on Ralph's touch.
        hp.wall1 = Arena.Obj("SideWall1", -12, 0).AddComponent<DestroyByRalphCol>().Box(1, 40, false).gameObject;
        hp.wall2 = Arena.Obj("SideWall2", 12, 0).AddComponent<DestroyByRalphCol>().Box(1, 40, false).gameObject;

        foreach (int side in new[] { -1, 1 })
        {
            // Boss walls stand at x = -10 and x = 10, and only the left one is handed to
            // FinalBossState.
            BossHitWall wall = Arena.Obj("Wall" + side, 10 * side, 0).AddComponent<BossHitWall>().Box(1, 40);
            wall.script = state;
            wall.isLeftWall = side < 0;
            if (side < 0)
            {
                state.leftWall = wall.transform;
            }
        }
        // At x = -6 the trigger lies on the boss's leftward walk from the origin.
        Intermission inter = Arena.Obj("Intermission", -6, 0).AddComponent<Intermission>().Box(1, 40);
        inter.roofScript = roof;
        inter.script = state;
        boss.SetActive(true);
        // A tenth of a second runs so the boss is already walking left when the tests begin.
        EngineLoop.Run(0.1f);
        return hub;
    }

    /// <summary>The player runs into the boss's heart, then is out of reach again.</summary>
    void Hit()
    {
        // After the touch Ralph goes back to Away with his velocity cleared, so he cannot drift
        // back onto the heart.
        Arena.Touch(player, boss.transform.position, 0.05f);
        player.transform.position = Away;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    static bool Shown(MovePlatform platform)
    {
        return platform.GetComponent<PlatformIndi>().indicator.activeSelf;
    }

    [Fact]
    public void HitsPauseTheBossAndPhaseOneChargesIntoTheWallsDroppingTheRoof()
    {
        Build();
        // Before any hit the boss walks left at 2 units per second.
        Assert.Equal(-2f, boss.GetComponent<Rigidbody2D>().velocity.x);
        Hit();
        // The first hit uses up hpStart, switches to phase1, pauses the boss in wait and hides the
        // first pip.
        Assert.Equal(State.wait, state.currentState);
        Assert.True(hp.hpStart == 0 && state.phase1);
        Assert.False(hp.Get<Transform>("bossEnergyRef").GetChild(0).gameObject.activeSelf);
        EngineLoop.Run(0.3f);
        Assert.Equal(State.walking, state.currentState);
        // Still invulnerable: this touch counts nothing.
        Hit();
        // hpPhase1 is still 2 after that touch; two hits, each 1.4 s later, bring it to 0.
        Assert.Equal(2, hp.hpPhase1);
        EngineLoop.Run(1.4f);
        Hit();
        EngineLoop.Run(1.4f);
        Hit();
        Assert.Equal(0, hp.hpPhase1);
        EngineLoop.Run(1f);
        // hurt reads 3 after the three counted hits.
        Assert.Equal(3, boss.GetComponent<Animator>().GetInteger("hurt"));

        // In phase 1 the boss charges; the wall it hits stops it and drops that side's roof, one piece after another.
        HashSet<State> seen = new HashSet<State>();
        // Up to 600 frames (10 s at 60 per second), stopping when either side's innermost piece
        // shows its indicator, and collecting every state seen.
        for (int i = 0; i < 600 && !Shown(left[2]) && !Shown(right[2]); i++)
        {
            EngineLoop.Step(1f / 60f);
            seen.Add(state.currentState);
        }
        Assert.Contains(State.charging, seen);
        Assert.Contains(State.wait, seen);
        Assert.Equal(State.walking, state.currentState);
        // The side whose indicator showed is the side whose wall was hit.
        MovePlatform[] dropped = Shown(left[2]) ? left : right;
        EngineLoop.Run(0.5f);
        Assert.All(dropped, p => Assert.False(p.wait));
        Assert.True(dropped[0].transform.position.y < 10);
        // The other side's outermost piece is still at 12.
        Assert.Equal(12, (dropped == left ? right : left)[0].transform.position.y);
    }

    [Fact]
    public void TheIntermissionTurnsTheBossOpensTheDoorDropsTheRoofAndPhaseTwoSpeedsItUp()
    {
        Build();
        // With hpStart and hpPhase1 at zero, this first hit starts the intermission.
        hp.hpStart = hp.hpPhase1 = 0;
        Hit();
        Assert.True(hp.doingInter);
        Assert.Equal(State.wait, state.currentState);
        // After 1.3 s in wait the state is intermission, and a hit here takes hpPhase2 to 1.
        EngineLoop.Run(1.3f);
        Assert.Equal(State.intermission, state.currentState);
        Hit();
        Assert.Equal(1, hp.hpPhase2);

        // It walks into the Intermission trigger and turns round; the door behind it opens.
        for (int i = 0; i < 600 && state.direction.x < 0; i++)
        {
            EngineLoop.Step(1f / 60f);
        }
        // The turn happens within 2 units of the trigger at x = -6.
        Assert.InRange(boss.transform.position.x, -8f, -4f);
        EngineLoop.Run(0.6f);
        // 0.6 s later the door behind the boss is released and the boss stands still.
        Assert.False(door.wait);
        Assert.Equal(0, boss.GetComponent<Rigidbody2D>().velocity.x);
        // The roof falls to the middle and the heart can be hit again; later the boss walks on.
        EngineLoop.Run(4.5f);
        // After 4.5 s more the heart can be hit and all six roof pieces are falling; the following
        // 12 s let the boss walk again with wall turns allowed.
        Assert.False(hp.invul);
        Assert.All(left, p => Assert.False(p.wait));
        Assert.All(right, p => Assert.False(p.wait));
        EngineLoop.Run(12f);
        Assert.Equal(State.walking, state.currentState);
        Assert.False(state.stopTurnWalls);

        Hit();
        Assert.Equal(0, hp.hpPhase2);
        Assert.True(state.phase3);
        // The last phase-2 hit enters phase 3, where speed is 4, double the starting 2.
        Assert.Equal(4f, state.speed);
    }

    [Fact]
    public void PhaseThreeAlternatesChargesWithShotsThatMarkThePlayer()
    {
        Build();
        // hpStart 0, hpPhase1 -2 and doOnce make the first hit go straight into phase 3.
        hp.hpStart = 0;
        hp.hpPhase1 = -2;
        hp.doOnce = true;
        Hit();
        Assert.True(state.phase3);

        List<State> order = new List<State>();
        CrossLastBoss cross = null;
        // Up to 1200 frames, logging each state change, until a CrossLastBoss appears.
        for (int i = 0; i < 1200 && cross == null; i++)
        {
            EngineLoop.Step(1f / 60f);
            if (order.Count == 0 || order[order.Count - 1] != state.currentState)
            {
                order.Add(state.currentState);
            }
            cross = Object.FindObjectOfType<CrossLastBoss>();
        }
        Assert.True(order.IndexOf(State.charging) < order.IndexOf(State.shooting));
        // The cross lands on Ralph's x and y: a shot marks where the player stands.
        Assert.Equal((Vector2)Away, (Vector2)cross.transform.position);
        EngineLoop.Run(0.1f);
        // The boss stands still while the cross is out; 4.5 s later the cross is gone and the boss
        // walks again.
        Assert.Equal(0, boss.GetComponent<Rigidbody2D>().velocity.x);
        EngineLoop.Run(4.5f);
        Assert.Null(Object.FindObjectOfType<CrossLastBoss>());
        Assert.Equal(State.walking, state.currentState);
    }

    [Fact]
    public void TheLastHitStopsTheTimersUploadsTheRunAndBringsDownTheRoof()
    {
        CarryoverInfo hub = Build();
        // With this rival on the Speedrun board, the run uploaded below reads back as number 2.
        SteamStandIn.AddScore("Speedrun", "Rival", 1000000);
        // Level 33 with both timers running: the last hit stops both timers, moves furthestLevel
        // to 34 and sets hadRunTimer.
        hub.currentLevel = hub.furthestLevel = 33;
        hub.timerManager.runTimer.time = 1234.5f;
        hub.timerManager.runTimer.initiated = hub.timerManager.levelTimer.initiated = true;
        // Every counter is at zero or below, so this single hit is the last.
        hp.hpStart = hp.hpPhase2 = hp.hpPhase3 = 0;
        hp.hpPhase1 = -2;
        hp.doOnce = true;
        EngineLoop.Run(0.5f);

        Hit();
        // Level time right after the hit, compared later to show the timer stays stopped.
        float levelTime = hub.timerManager.levelTimer.time;
        Assert.Equal(State.ending, state.currentState);
        Assert.False(hub.timerManager.runTimer.initiated || hub.timerManager.levelTimer.initiated);
        Assert.True(hub.hadRunTimer);
        Assert.Equal(34, hub.furthestLevel);
        Assert.Equal(PlayMusic.MUSIC_TRACK.boss3_part3_end, hub.musicPlayer.currentlyPlaying);
        // timeScale is 0 right after the hit and back to 1 six seconds later.
        Assert.Equal(0f, Time.timeScale);
        bool deathless;
        SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_2", out deathless);
        Assert.True(deathless);
        // The arena opens: the speed platform goes, the side walls break on touch, the roof pieces vanish.
        Assert.Null(GameObject.Find("SpeedPlatform"));
        Assert.True(hp.wall1.GetComponent<BoxCollider2D>().isTrigger);
        // Only some pieces vanish: left[0] and right[1] are inactive while left[2] stays active.
        Assert.False(left[0].gameObject.activeSelf || right[1].gameObject.activeSelf);
        Assert.True(left[2].gameObject.activeSelf);

        // Time creeps back, the end roof falls and Ralph is carried up to the heart.
        EngineLoop.Run(6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("Roof"));
        Assert.True(fallingRoof.transform.position.y < 15);
        // Ralph ends within 0.01 of a point half a unit above HitAni.
        Assert.True(Vector3.Distance(player.transform.position, hp.transform.Find("HitAni").position + new Vector3(0, 0.5f, 0)) < 0.01f);
        Arena.Touch(player, hp.wall1.transform.position);
        // Touching wall1 after it became a trigger destroys it.
        Assert.True(hp.wall1 == null);
        Assert.Equal(levelTime, hub.timerManager.levelTimer.time);

        // The credits read back the run's place on the board it was uploaded to.
        Text rank = TestScene.Make("Rank", typeof(Text), typeof(Credits_TimePosition)).GetComponent<Text>();
        rank.GetComponent<Credits_TimePosition>().Set("leaderboardString", "Speedrun");
        rank.gameObject.SetActive(true);
        // Four seconds for the rank text to be filled.
        EngineLoop.Run(4f);
        Assert.Equal("Personal new best! Number 2 worldwide", rank.text);
    }
}
