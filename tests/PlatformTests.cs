/*
 * Builds small scenes of moving platforms, trigger zones and a player, advances the engine loop,
 * and checks positions, wait flags, speeds, sprites and sounds at timed checkpoints. Body, Zone,
 * Player, Path and Mover assemble the objects. The objects stay inactive, so each test sets every
 * field first and only then calls SetActive(true). Each test begins with EngineLoop.Reset or
 * Hub.NewGame plus Hub.Boot, so no state leaks between tests. Run advances the loop by a duration
 * and Step by a single frame, and the asserted ranges allow for the frame a trigger takes to
 * register.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Job 21: moving platforms on paths, waits and reversals, doors, speed zones, sticky and falling platforms, the elevator.</summary>
public class PlatformTests
{
    /// <summary>
    /// One step at 60 frames per second, for tests that sample motion frame by frame: 120 steps
    /// cover two seconds.
    /// </summary>
    private const float Frame = 1f / 60f;

    // A kinematic-like body: no gravity, a box collider, the given scripts; inactive until its fields are set.
    private static GameObject Body(string name, Vector2 at, Vector2 size, params Type[] scripts)
    {
        GameObject go = TestScene.Make(name, scripts);
        go.transform.position = at;
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    /// <summary>
    /// A trigger area: bodies pass through it and fire its scripts instead of colliding. Its tag
    /// can itself carry the meaning, as with "edge", or it is "Untagged" and the attached script
    /// does the work.
    /// </summary>
    private static GameObject Zone(string name, Vector2 at, Vector2 size, string tag, params Type[] scripts)
    {
        GameObject go = TestScene.Make(name, scripts);
        go.tag = tag;
        go.transform.position = at;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        return go;
    }

    /// <summary>
    /// The TestScene player with a Gravity component added on top.
    /// </summary>
    private static GameObject Player(Vector2 at)
    {
        GameObject go = TestScene.Player(at);
        go.AddComponent<Gravity>();
        return go;
    }

    /// <summary>
    /// Nodes become children of the path in argument order. PathMaster is added only after every
    /// node is parented under it. The first test expects the path to carry a LineRenderer whose
    /// point i is node i.
    /// </summary>
    private static GameObject Path(params Vector2[] points)
    {
        GameObject path = new GameObject("Path");
        foreach (Vector2 p in points)
        {
            GameObject node = new GameObject("Node");
            node.AddComponent<PathNode>();
            node.transform.position = p;
            node.transform.SetParent(path.transform);
        }
        path.AddComponent<PathMaster>();
        return path;
    }

    /// <summary>
    /// Fills the public fields of a MovePlatform that the body already carries, before activation.
    /// It returns the mover so callers can chain Set for the other fields.
    /// </summary>
    private static MovePlatform Mover(GameObject go, float speed, Vector2 direction, bool wait)
    {
        MovePlatform mover = go.GetComponent<MovePlatform>();
        mover.speed = speed;
        mover.direction = direction;
        mover.wait = wait;
        return mover;
    }

    [Fact]
    public void TempGateRunsItsPathOutAndBackWhenItsButtonIsPressed()
    {
        EngineLoop.Reset();
        // The route rises 2 units and then runs 2 units right: (0,0) to (0,2) to (2,2), 4 units
        // each way.
        GameObject path = Path(new Vector2(0, 0), new Vector2(0, 2), new Vector2(2, 2));
        Sprite released = new Sprite("released");
        Sprite pressed = new Sprite("pressed");
        GameObject button = Zone("Button", new Vector2(6, 0), Vector2.one, "Untagged", typeof(SpriteRenderer), typeof(TempGatesButton), typeof(EnableMovePlatform));
        button.GetComponent<SpriteRenderer>().sprite = released;
        TempGatesButton buttonScript = button.GetComponent<TempGatesButton>().Set("pressedSprite", pressed);
        // The gate sits on the first node and starts waiting, so it should not move until the
        // button is pressed.
        GameObject gate = Body("Gate", Vector2.zero, Vector2.one, typeof(MovePlatform));
        // stopAtStart should bring it home to wait again; resetButtonSprite with the button
        // reference should put the released sprite back when it does.
        MovePlatform mover = Mover(gate, 5f, Vector2.zero, true)
            .Set("usePath", true).Set("path", path).Set("stopAtStart", true)
            .Set("resetButtonSprite", true).Set("tempGatesButtonRef", buttonScript);
        button.GetComponent<EnableMovePlatform>().movePlatform = mover;
        button.GetComponent<EnableMovePlatform>().disableRequireTouch = true;
        gate.SetActive(true);
        button.SetActive(true);
        // At x 12 the player is far outside the 1-unit button at x 6, so nothing is pressed yet.
        GameObject ralph = Player(new Vector2(12, 0));

        EngineLoop.Run(0.5f);
        Assert.Equal(Vector3.zero, gate.transform.position);
        Assert.Equal(new Vector3(2, 2, 0), path.GetComponent<LineRenderer>().GetPosition(2));

        // Moving the player into the button's trigger is what presses it: the sprite swaps and the
        // gate's wait flag clears.
        ralph.transform.position = new Vector3(6, 0, 0);
        EngineLoop.Run(0.1f);
        Assert.Same(pressed, button.GetComponent<SpriteRenderer>().sprite);
        Assert.False(mover.wait);

        // At speed 5, the 8-unit round trip takes about 1.6 s, which fits inside these 2 s of
        // single frames. The largest x sampled should therefore reach the far corner at x 2, up to
        // the last frame's step.
        float furthest = 0f;
        for (int i = 0; i < 120; i++)
        {
            EngineLoop.Step(Frame);
            furthest = Mathf.Max(furthest, gate.transform.position.x);
        }
        Assert.InRange(furthest, 1.8f, 2f);
        Assert.Equal(Vector3.zero, gate.transform.position);
        Assert.True(mover.wait);
        Assert.Same(released, button.GetComponent<SpriteRenderer>().sprite);

        // Leaving and re-entering presses the button a second time. After 0.2 s at speed 5 the
        // gate has climbed about 1 unit of the vertical first leg, so x stays 0.
        ralph.transform.position = new Vector3(12, 0, 0);
        EngineLoop.Run(0.1f);
        ralph.transform.position = new Vector3(6, 0, 0);
        EngineLoop.Run(0.2f);
        Assert.Equal(0f, gate.transform.position.x);
        Assert.InRange(gate.transform.position.y, 0.5f, 1.1f);
    }

    [Fact]
    public void OpenedDoorRunsToItsEndWithItsSoundsAndStopsThere()
    {
        // A fresh hub is set up, so the door flag set next is the only carried-over state.
        Hub.NewGame();
        Hub.Boot();
        // With this flag set, no trigger is placed, yet the door is expected to be moving within
        // 0.1 s.
        CarryoverInfo.Instance.lvl32OpenDoor = true;
        GameObject path = Path(new Vector2(0, 0), new Vector2(0, 3));
        GameObject door = Body("Door", Vector2.zero, new Vector2(1, 3), typeof(MovePlatform), typeof(OpenDoor));
        // Collider centre moved 1 up, and the test expects the Sounds object to end at local
        // (0,1), on that centre.
        door.GetComponent<BoxCollider2D>().offset = new Vector2(0, 1);
        // Sounds gets a 0.2 s start clip and a child with a looping run clip under an
        // AudioSourceQueue. The start clip should play first and the run loop should be playing by
        // 0.4 s.
        GameObject sounds = new GameObject("Sounds");
        AudioSource opening = sounds.AddComponent<AudioSource>();
        opening.clip = new AudioClip("doorStart", 0.2f);
        AudioSource running = new GameObject("Run").AddComponent<AudioSource>();
        running.clip = new AudioClip("doorRun", 1f);
        running.loop = true;
        running.transform.SetParent(sounds.transform);
        sounds.AddComponent<AudioSourceQueue>();
        sounds.transform.SetParent(door.transform);
        // 3 units up at speed 5 takes 0.6 s. At 0.4 s the door is mid-way, between 0.5 and 2.5; by
        // 1.2 s it rests on the end node, waiting, with the run loop stopped.
        MovePlatform mover = Mover(door, 5f, Vector2.zero, true)
            .Set("usePath", true).Set("path", path).Set("stopAtEnd", true).Set("isDoor", true);
        door.SetActive(true);

        EngineLoop.Run(0.1f);
        Assert.False(mover.wait);
        Assert.True(opening.isPlaying);
        Assert.Equal(new Vector3(0, 1, 0), sounds.transform.localPosition);

        EngineLoop.Run(0.3f);
        Assert.True(running.isPlaying);
        Assert.InRange(door.transform.position.y, 0.5f, 2.5f);

        EngineLoop.Run(0.8f);
        Assert.Equal(new Vector3(0, 3, 0), door.transform.position);
        Assert.True(mover.wait);
        Assert.False(running.isPlaying);
    }

    [Fact]
    public void PlatformWaitsAtAnEdgeThenReturnsAtItsNewSpeed()
    {
        EngineLoop.Reset();
        // Edge trigger spans x 3.5 to 4.5. The 1-wide platform's right side meets it once the
        // platform's centre reaches x 3, which takes 1.5 s at speed 2, hence the stop near 3 after
        // 1.6 s.
        Zone("Edge", new Vector2(4, 0), Vector2.one, "edge").SetActive(true);
        GameObject platform = Body("Platform", Vector2.zero, Vector2.one, typeof(MovePlatform));
        MovePlatform mover = Mover(platform, 2f, Vector2.right, false);
        // The platform should hold for this 0.5 s after hitting the edge. It then takes speed
        // howMuch (4) in the opposite direction.
        mover.waitBetweenCollisionsTime = 0.5f;
        mover.speedUpAfterEdge = true;
        mover.howMuch = 4f;
        platform.SetActive(true);

        EngineLoop.Run(1.6f);
        float stopX = platform.transform.position.x;
        Assert.True(mover.wait);
        Assert.InRange(stopX, 2.9f, 3.1f);

        // Only about 0.3 s of the hold has passed, so x must be unchanged.
        EngineLoop.Run(0.3f);
        Assert.Equal(stopX, platform.transform.position.x);

        // By now the hold is over and the platform has run a few tenths of a second at speed 4
        // leftwards, more than 1 unit.
        EngineLoop.Run(0.5f);
        Assert.False(mover.wait);
        Assert.Equal(4f, mover.speed);
        Assert.True(mover.direction == Vector2.left);
        Assert.True(platform.transform.position.x < stopX - 1f);
    }

    [Fact]
    public void SpeedZonesChangeOnlyThePlatformsTheyMean()
    {
        EngineLoop.Reset();
        // A and B run in parallel lanes at y 0 and y 3; only B carries the Machine tag.
        GameObject a = Body("A", Vector2.zero, Vector2.one, typeof(MovePlatform));
        MovePlatform moverA = Mover(a, 2f, Vector2.right, false);
        GameObject b = Body("B", new Vector2(0, 3), Vector2.one, typeof(MovePlatform));
        b.tag = "Machine";
        MovePlatform moverB = Mover(b, 2f, Vector2.right, false);
        // This zone is 5 tall and spans y -1 to 4, so both lanes cross it; naming A as
        // platformToChange should leave B at speed 2.
        GameObject onlyA = Zone("OnlyA", new Vector2(2, 1.5f), new Vector2(1, 5), "Untagged", typeof(ChangeMovingPlatformSpeed));
        onlyA.GetComponent<ChangeMovingPlatformSpeed>().Set("platformToChange", a).Set("changeSpeedTo", 3f);
        // Full-stop zone on A's lane only. The test expects A to hold for a while and then resume
        // at changeSpeedToThis.
        GameObject fullStop = Zone("FullStop", new Vector2(6, 0), Vector2.one, "Untagged", typeof(PlatformChangeSpeed));
        fullStop.GetComponent<PlatformChangeSpeed>().changeSpeedToThis = 6f;
        fullStop.GetComponent<PlatformChangeSpeed>().fullstop = true;
        // This zone sits on B's lane only, and B is expected to reach speed 5 after touching it.
        GameObject machines = Zone("Machines", new Vector2(6, 3), Vector2.one, "Untagged", typeof(IncreaseSpeed));
        machines.GetComponent<IncreaseSpeed>().increaseTo = 5f;
        foreach (GameObject go in new[] { a, b, onlyA, fullStop, machines })
        {
            go.SetActive(true);
        }

        EngineLoop.Run(1f);
        Assert.Equal(3f, moverA.speed);
        Assert.Equal(2f, moverB.speed);

        // After 2 s, A has run about 1 s at speed 3 past the first zone and touched the full-stop
        // zone, whose left side is at x 5.5.
        EngineLoop.Run(1f);
        Assert.True(moverA.wait);
        float heldAt = a.transform.position.x;
        EngineLoop.Run(0.8f);
        Assert.Equal(heldAt, a.transform.position.x);
        Assert.Equal(5f, moverB.speed);

        // The hold has ended within this extra second, and A has moved over 1 unit at speed 6.
        EngineLoop.Run(1f);
        Assert.False(moverA.wait);
        Assert.Equal(6f, moverA.speed);
        Assert.True(a.transform.position.x > heldAt + 1f);
    }

    [Fact]
    public void StickyPlatformCarriesThePlayerUntilTheyLeaveIt()
    {
        EngineLoop.Reset();
        // Platform top is at y 0.5, with the player placed just above it at x 0, the platform's
        // own centre.
        GameObject platform = Body("Platform", Vector2.zero, new Vector2(3, 1), typeof(MovePlatform), typeof(MakeSticky));
        // disableCounterPush is set before activation with the other mover fields.
        Mover(platform, 2f, Vector2.right, false).disableCounterPush = true;
        platform.SetActive(true);
        GameObject ralph = Player(new Vector2(0, 0.95f));

        // After 1 s at speed 2 the platform is near x 2. The player is expected to be its child
        // and to share its x, having started at the same x.
        EngineLoop.Run(1f);
        Assert.Same(platform.transform, ralph.transform.parent);
        Assert.InRange(platform.transform.position.x, 1.5f, 2.1f);
        Assert.Equal(platform.transform.position.x, ralph.transform.position.x, 0.001f);

        // Lifting the player well clear of the platform should end the carry: the parent link
        // clears within 0.1 s.
        ralph.transform.position = new Vector3(ralph.transform.position.x, 5, 0);
        EngineLoop.Run(0.1f);
        Assert.Null(ralph.transform.parent);
        // Once free, the player stays put while the platform keeps going at speed 2, about 1 unit
        // in 0.5 s.
        float leftAt = ralph.transform.position.x;
        EngineLoop.Run(0.5f);
        Assert.Equal(leftAt, ralph.transform.position.x);
        Assert.True(platform.transform.position.x > leftAt + 0.5f);
    }

    [Fact]
    public void FallingSegmentDropsPlatformsInTurnAndTheResetZoneCatchesThem()
    {
        EngineLoop.Reset();
        GameObject[] platforms = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Platforms at x 0 and x 2, each about to fall at speed 5 but waiting, with an
            // indicator child that PlatformIndi controls.
            platforms[i] = Body("Plat" + i, new Vector2(2 * i, 0), Vector2.one, typeof(MovePlatform), typeof(PlatformIndi));
            platforms[i].tag = "FallingPlat";
            Mover(platforms[i], 5f, Vector2.down, true);
            GameObject indicator = new GameObject("Indicator");
            indicator.transform.SetParent(platforms[i].transform);
            platforms[i].GetComponent<PlatformIndi>().indicator = indicator;
            platforms[i].SetActive(true);
        }
        // Segment trigger at x 10, waiting 0.5 s between releases, in platformsInOrder order.
        GameObject segment = Zone("Segment", new Vector2(10, 0), Vector2.one, "Untagged", typeof(StartFallingSegment));
        segment.GetComponent<StartFallingSegment>().delay = 0.5f;
        segment.GetComponent<StartFallingSegment>().platformsInOrder = platforms;
        segment.SetActive(true);
        // Reset trigger is 10 wide and 1 tall around y -5, so its top is at y -4.5 and it covers
        // both platforms' x. Caught platforms should go back up to the y of Top (3).
        GameObject reset = Zone("Reset", new Vector2(0, -5), new Vector2(10, 1), "Untagged", typeof(FallingPlatReset));
        reset.GetComponent<FallingPlatReset>().yPos = new GameObject("Top") { transform = { position = new Vector3(0, 3, 0) } }.transform;
        reset.SetActive(true);
        GameObject ralph = Player(new Vector2(20, 0));

        // The player starts away from the segment, so nothing drops.
        EngineLoop.Run(0.5f);
        Assert.Equal(0f, platforms[0].transform.position.y);
        ralph.transform.position = new Vector3(10, 0, 0);
        // 0.3 s after the trigger, platform 0 has fallen about 1.5 units, while platform 1 is
        // still inside the 0.5 s delay.
        EngineLoop.Run(0.3f);
        Assert.True(platforms[0].transform.position.y < -1f);
        Assert.Equal(0f, platforms[1].transform.position.y);

        // Platform 0's bottom reaches the reset zone's top at y -4, about 0.8 s after release. It
        // is expected back at y 3, with x unchanged, waiting and with its indicator off. Platform
        // 1, released 0.5 s after it, has fallen about 2.5 units.
        EngineLoop.Run(0.7f);
        Assert.Equal(3f, platforms[0].transform.position.y);
        Assert.Equal(0f, platforms[0].transform.position.x);
        Assert.True(platforms[0].GetComponent<MovePlatform>().wait);
        Assert.False(platforms[0].GetComponent<PlatformIndi>().indicator.activeSelf);
        Assert.InRange(platforms[1].transform.position.y, -3.5f, -1.5f);
        Assert.False(platforms[1].GetComponent<MovePlatform>().wait);
    }

    private static GameObject Elevator(Vector2 at)
    {
        // A 2 by 1 trigger, so the player overlaps it rather than standing on it.
        GameObject elevator = Body("Elevator", at, new Vector2(2, 1), typeof(MovePlatform), typeof(SpriteRenderer), typeof(ElevatorScript));
        elevator.GetComponent<BoxCollider2D>().isTrigger = true;
        Mover(elevator, 2f, Vector2.up, true);
        // TPplat at y 10 is the resume point that the halfway test checks.
        elevator.GetComponent<ElevatorScript>().TPplat = new GameObject("TPplat") { transform = { position = new Vector3(0, 10, 0) } }.transform;
        elevator.SetActive(true);
        return elevator;
    }

    [Fact]
    public void ElevatorShakesTurnsBlueRisesAndPausesAtItsWaypoint()
    {
        Hub.NewGame();
        Hub.Boot();
        // Untagged trigger named Wait3, 4 units up; the elevator's top meets it near y 3, and the
        // test expects a pause there.
        Zone("Wait3", new Vector2(0, 4), new Vector2(2, 1), "Untagged").SetActive(true);
        GameObject elevator = Elevator(Vector2.zero);
        MovePlatform mover = elevator.GetComponent<MovePlatform>();
        Player(Vector2.zero);

        // The player stands in the elevator from the start, yet after 1 s it still waits without
        // the Teleport tag. That stretch is the shake before the ride.
        EngineLoop.Run(1f);
        Assert.True(mover.wait);
        Assert.NotEqual("Teleport", elevator.tag);

        // By 2.6 s it has switched to the Teleport tag, turned blue and started climbing at speed
        // 2.
        EngineLoop.Run(1.6f);
        Assert.Equal("Teleport", elevator.tag);
        Assert.Equal(Color.blue, elevator.GetComponent<SpriteRenderer>().color);
        Assert.False(mover.wait);
        Assert.True(elevator.transform.position.y > 0f);

        // Paused at the waypoint with speed unchanged; the pause is expected to end with speed 10.
        EngineLoop.Run(1.6f);
        Assert.True(mover.wait);
        Assert.Equal(2f, mover.speed);

        EngineLoop.Run(1.5f);
        Assert.False(mover.wait);
        Assert.Equal(10f, mover.speed);
    }

    [Fact]
    public void ElevatorResumedHalfwayStartsAtItsMarkWithoutTheShake()
    {
        Hub.NewGame();
        Hub.Boot();
        // The halfway flag should make the elevator skip to TPplat on its first frame.
        CarryoverInfo.Instance.lvl32ElevatorHalf = true;
        GameObject elevator = Elevator(Vector2.zero);
        EngineLoop.Step(Frame);
        Assert.Equal(new Vector3(0, 10, 0), elevator.transform.position);

        // The player is placed at the mark. Within 0.1 s the elevator moves, with no shake wait as
        // in the test above.
        Player(new Vector2(0, 10));
        EngineLoop.Run(0.1f);
        Assert.Equal("Teleport", elevator.tag);
        Assert.False(elevator.GetComponent<MovePlatform>().wait);
    }
}
