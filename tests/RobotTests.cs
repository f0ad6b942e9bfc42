/*
 * Builds robot setups straight from bare GameObjects with TestScene and EngineLoop, with no scene
 * load, after EngineLoop.Reset or a new hub. It checks chasing robots and their triggers,
 * light-beam shorting and kill zones, the gauntlet and slave spawners, pooled flying spikes, and
 * walking robots with their settings and speed zones. Body and Zone make plain physics bodies and
 * trigger boxes. Callers set script fields before calling SetActive(true), so the scripts wake
 * with those fields already in place. Time moves only through EngineLoop.Run and Step, so every
 * position check depends on the seconds simulated.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 23: chasing robots and their triggers, spawners, flying spikes, kill zones, walking robots.</summary>
public class RobotTests
{
    /// <summary>
    /// Gravity scale 0 means only the attached scripts move the body. The box collider keeps its
    /// default size.
    /// </summary>
    private static GameObject Body(string name, Vector2 at, params Type[] scripts)
    {
        GameObject go = TestScene.Make(name, scripts);
        go.transform.position = at;
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    /// <summary>
    /// A trigger box of the given size, used wherever a test needs an area that reacts to entry.
    /// </summary>
    private static GameObject Zone(string name, Vector2 at, Vector2 size, params Type[] scripts)
    {
        GameObject go = TestScene.Make(name, scripts);
        go.transform.position = at;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        return go;
    }

    // A chasing robot facing right, with the "short curcuit" child its scene object has.
    private static FollowPlayer Robo(Vector2 at, bool go)
    {
        // It is tagged Lethal, as the robots in the scene are. The "short curcuit" child carries
        // the Animator whose "shorted" bool the light-beam test reads.
        GameObject robo = Body("Robo", at, typeof(Animator), typeof(FollowPlayer));
        robo.tag = "Lethal";
        new GameObject("short curcuit", typeof(Animator)).transform.SetParent(robo.transform);
        FollowPlayer follow = robo.GetComponent<FollowPlayer>();
        follow.speed = 4f;
        follow.rotatoSpeed = 5f;
        // With go false the robot waits for a trigger. With go true it chases from the first
        // frame.
        follow.go = go;
        robo.SetActive(true);
        return follow;
    }

    private static TriggerRobos Trigger(Vector2 at, params FollowPlayer[] robos)
    {
        GameObject zone = Zone("TriggerRobos", at, Vector2.one, typeof(TriggerRobos));
        // The trigger holds the robots' GameObjects, not their FollowPlayer components.
        zone.GetComponent<TriggerRobos>().robos = robos.Select(r => r.gameObject).ToArray();
        zone.SetActive(true);
        return zone.GetComponent<TriggerRobos>();
    }

    private static float Distance(Component a, Component b)
    {
        return Vector2.Distance(a.transform.position, b.transform.position);
    }

    [Fact]
    public void TriggeredRobotsTurnAndChaseThePlayer()
    {
        EngineLoop.Reset();
        GameObject ralph = TestScene.Player(new Vector2(20, 8));
        FollowPlayer robo = Robo(Vector2.zero, false);
        Trigger(new Vector2(0, 8), robo);

        // The player at (20, 8) is outside the 1 by 1 trigger at (0, 8), so the robot must not
        // move.
        EngineLoop.Run(0.5f);
        Assert.Equal(Vector3.zero, robo.transform.position);

        ralph.transform.position = new Vector3(0, 8, 0);
        EngineLoop.Run(2f);
        Assert.True(robo.go);
        // Starting 8 units from the player at speed 4, it must end up within 3 units after 2 s.
        Assert.True(Distance(robo, ralph.transform) < 3f);
    }

    [Fact]
    public void ForwardPlayRobotsFlyStraightUntilTheirWaitEnds()
    {
        EngineLoop.Reset();
        GameObject ralph = TestScene.Player(new Vector2(20, 8));
        FollowPlayer robo = Robo(Vector2.zero, false);
        robo.goForward = true;
        robo.waitTime = 0.5f;
        Trigger(new Vector2(0, 8), robo).forwardPlay = true;

        ralph.transform.position = new Vector3(0, 8, 0);
        EngineLoop.Run(0.4f);
        // Flying forward, it moves only along x, toward the right it faces, while y stays at 0.
        Assert.True(robo.transform.position.x > 1f);
        Assert.Equal(0f, robo.transform.position.y);

        EngineLoop.Run(1f);
        Assert.False(robo.goForward);
        // Once the 0.5 s wait has ended, goForward is cleared and the robot turns up toward the
        // player at y = 8.
        Assert.True(robo.transform.position.y > 1f);
    }

    [Fact]
    public void LightBeamShortsARobotAndKillZonesDestroyThem()
    {
        EngineLoop.Reset();
        TestScene.Player(new Vector2(30, 0));
        // The LightBeam zone has no script. Only its name and trigger box set it apart.
        Zone("LightBeam", new Vector2(3, 0), new Vector2(1, 4)).SetActive(true);
        Zone("KillZone", new Vector2(3, -6), new Vector2(1, 6), typeof(KillRobo)).SetActive(true);
        FollowPlayer shorted = Robo(Vector2.zero, true);
        FollowPlayer killed = Robo(new Vector2(0, -6), true);

        // Both robots chase the player at (30, 0) and head right. The one at y = 0 crosses the
        // beam at x = 3, and the one at y = -6 crosses the kill zone.
        EngineLoop.Run(1.5f);
        Assert.False(shorted.go);
        Assert.True(shorted.transform.Find("short curcuit").GetComponent<Animator>().GetBool("shorted"));
        Assert.Equal(0f, shorted.GetComponent<Animator>().speed);
        // This relies on UnityEngine.Object equality, which treats a destroyed object as null.
        Assert.True(killed == null);
        Vector3 stoppedAt = shorted.transform.position;
        EngineLoop.Run(0.5f);
        // A shorted robot must stay exactly where it stopped.
        Assert.Equal(stoppedAt, shorted.transform.position);
    }

    [Fact]
    public void GauntletSpawnsItsWavesAtTheSpawnPoints()
    {
        EngineLoop.Reset();
        GameObject enemy = TestScene.Make("Enemy", typeof(MovePlatform));
        enemy.AddComponent<Rigidbody2D>().gravityScale = 0f;
        // The enemy becomes a prefab that the spawner clones.
        EngineLoop.MakePrefab(enemy).SetActive(true);
        GameObject go = TestScene.Make("Spawner", typeof(SpawnerScript));
        SpawnerScript spawner = go.GetComponent<SpawnerScript>();
        spawner.enemy = enemy;
        Transform[] points = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // The nested initializer sets each point's position to (0, 10), (3, 10), (6, 10), (9,
            // 10) and (12, 10).
            points[i] = new GameObject("SP" + (i + 1)) { transform = { position = new Vector3(3 * i, 10, 0) } }.transform;
        }
        spawner.SP1 = points[0];
        spawner.SP2 = points[1];
        spawner.SP3 = points[2];
        spawner.SP4 = points[3];
        spawner.SP5 = points[4];
        go.SetActive(true);
        // One frame lets the spawner wake before StartGauntlet is called.
        EngineLoop.Step(1f / 60f);

        spawner.StartGauntlet();
        EngineLoop.Run(2.1f);
        // Spawned enemies are counted as children of their spawn point, so after 2.1 s only SP4
        // holds one.
        Assert.Equal(new[] { 0, 0, 0, 1, 0 }, points.Select(p => p.childCount).ToArray());

        EngineLoop.Run(34f);
        // After 36.1 s in all the expected total is 30 enemies, 10 of which must have speed 10.
        Assert.Equal(new[] { 6, 6, 6, 7, 5 }, points.Select(p => p.childCount).ToArray());
        MovePlatform[] spawned = points.SelectMany(p => p.GetComponentsInChildren<MovePlatform>()).ToArray();
        Assert.Equal(10, spawned.Count(m => m.speed == 10f));
    }

    [Fact]
    public void SlaveSpawnerBurstsOnceThenKeepsSpawning()
    {
        EngineLoop.Reset();
        GameObject slave = EngineLoop.MakePrefab(new GameObject("Slave", typeof(SpriteRenderer)));
        Sprite[] sprites = { new Sprite("a"), new Sprite("b") };
        Transform spawnPos = new GameObject("Spawn") { transform = { position = new Vector3(0, 5, 0) } }.transform;
        Transform preSpawnPos = new GameObject("PreSpawn") { transform = { position = new Vector3(5, 5, 0) } }.transform;
        GameObject zone = Zone("Spawner", new Vector2(10, 0), Vector2.one, typeof(Slavespawner));
        zone.GetComponent<Slavespawner>().Set("spawnPos", spawnPos).Set("preSpawnPos", preSpawnPos).Set("slave", slave).Set("sprites", sprites);
        zone.SetActive(true);
        GameObject ralph = TestScene.Player(new Vector2(20, 0));
        // This counts clones sitting exactly at a point and showing one of the two sprites, so the
        // prefab itself is never counted.
        Func<Transform, int> countAt = at => UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()
            .Count(s => s.name == "Slave(Clone)" && s.transform.position == at.position && sprites.Contains(s.sprite));

        EngineLoop.Run(0.5f);
        Assert.Equal(0, countAt(spawnPos));
        ralph.transform.position = new Vector3(10, 0, 0);
        EngineLoop.Run(1.2f);
        int burst = countAt(preSpawnPos);
        // Entering the zone gives a one-time burst of 4 to 7 at the pre-spawn point, plus regular
        // spawns at the spawn point.
        Assert.InRange(burst, 4, 7);
        Assert.InRange(countAt(spawnPos), 1, 2);

        ralph.transform.position = new Vector3(20, 0, 0);
        EngineLoop.Run(0.5f);
        // Leaving and re-entering must not repeat the burst, while spawning at spawnPos keeps
        // going.
        ralph.transform.position = new Vector3(10, 0, 0);
        EngineLoop.Run(3.5f);
        Assert.Equal(burst, countAt(preSpawnPos));
        Assert.InRange(countAt(spawnPos), 4, 8);
    }

    [Fact]
    public void FlyingSpikeStopsAtAnEdgeAndIsResetWhenPooledBack()
    {
        EngineLoop.Reset();
        GameObject pooler = new GameObject("ObjectPooler");
        pooler.AddComponent<ObjectPooler>();
        GameObject prefab = Body("Spike", Vector2.zero, typeof(Animator), typeof(FlyingSpike));
        EngineLoop.MakePrefab(prefab).SetActive(true);
        // The pool holds one spike, so a second Spawn can only hand back the same object.
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(prefab, prefab.name, 1));
        GameObject edge = Zone("Floor", new Vector2(0, -3), new Vector2(2, 1));
        // The floor is tagged "edge", the tag the spike must stop at.
        edge.tag = "edge";
        edge.SetActive(true);

        FlyingSpike spike = ObjectPooler.Instance.Spawn(prefab, Vector3.zero, Quaternion.identity).GetComponent<FlyingSpike>();
        spike.direction = Vector2.down;
        spike.speed = 4f;
        EngineLoop.Run(1f);
        Assert.True(spike.GetComponent<Animator>().GetBool("Impact"));
        // Falling at speed 4 from the origin, the spike stops above the floor's top at y = -2.5,
        // turns off its collider and sets Impact.
        Assert.InRange(spike.transform.position.y, -1.6f, -1.4f);
        Assert.False(spike.GetComponent<Collider2D>().enabled);
        Vector3 stuckAt = spike.transform.position;
        EngineLoop.Run(0.3f);
        Assert.Equal(stuckAt, spike.transform.position);

        // Returning the spike to the pool must deactivate it, reset its direction to right and
        // turn its collider back on.
        spike.DestroySelf();
        Assert.False(spike.gameObject.activeSelf);
        Assert.True(spike.direction == Vector2.right);
        Assert.True(spike.GetComponent<Collider2D>().enabled);
        Assert.Same(spike.gameObject, ObjectPooler.Instance.Spawn(prefab, Vector3.zero, Quaternion.identity));
        EngineLoop.Run(0.5f);
        // After respawning, it flies right using the reset direction.
        Assert.True(spike.transform.position.x > 1f);
    }

    // A robot walking right that ignores walls until it passes a ChangeRobotSettings zone.
    private static RoboEnemyLogic Walker()
    {
        int solid = LayerMask.NameToLayer("Solid");
        foreach (float x in new[] { 2f, 7f })
        {
            // Walls stand at x = 2 and x = 7 on the Solid layer. The walker's solidLayer mask
            // covers only that layer.
            GameObject wall = new GameObject("Wall") { layer = solid };
            wall.transform.position = new Vector3(x, 0, 0);
            wall.AddComponent<BoxCollider2D>();
        }
        GameObject robo = Body("Robo", Vector2.zero, typeof(RoboEnemyLogic));
        robo.tag = "Lethal";
        RoboEnemyLogic walker = robo.GetComponent<RoboEnemyLogic>();
        walker.ignoreDirectionChange = true;
        walker.Set("solidLayer", (LayerMask)(1 << solid));
        robo.SetActive(true);
        return walker;
    }

    [Fact]
    public void WalkingRobotTurnsAtWallsOnlyOnceItsSettingsZoneAllowsIt()
    {
        EngineLoop.Reset();
        Zone("Settings", new Vector2(4, 0), Vector2.one, typeof(ChangeRobotSettings)).SetActive(true);
        RoboEnemyLogic walker = Walker();

        EngineLoop.Run(1.3f);
        // Since it ignores walls at first, it walks through the wall at x = 2 within 1.3 s.
        Assert.True(walker.transform.position.x > 2.5f);

        EngineLoop.Run(5f);
        Assert.False(walker.ignoreDirectionChange);
        // After passing the settings zone at x = 4, it turns at walls and so stays between the
        // walls at 2 and 7.
        Assert.InRange(walker.transform.position.x, 3f, 6f);
    }

    [Fact]
    public void RoboSpeedZoneWorksOnlyAfterTheHalfwayPoint()
    {
        Hub.NewGame();
        // CarryoverInfo.Instance must exist before the test sets lvl18halfway on it.
        Hub.Boot();
        RoboEnemyLogic walker = Walker();
        GameObject face = new GameObject("Face");
        face.SetActive(false);
        GameObject zone = Zone("Speed", new Vector2(0, 10), Vector2.one, typeof(ChangeRoboSpeed));
        zone.GetComponent<ChangeRoboSpeed>().robo = walker.gameObject;
        zone.GetComponent<ChangeRoboSpeed>().Set("faceChanger", face);
        zone.SetActive(true);
        GameObject ralph = TestScene.Player(new Vector2(0, 10));

        EngineLoop.Run(0.2f);
        // While lvl18halfway is false, the player inside the zone leaves speed at 2 and the face
        // hidden.
        Assert.Equal(2f, walker.speed);
        Assert.False(face.activeSelf);

        ralph.transform.position = new Vector3(0, 20, 0);
        EngineLoop.Run(0.1f);
        // The player leaves and comes back after the flag is set, so the zone sees a new entry.
        CarryoverInfo.Instance.lvl18halfway = true;
        ralph.transform.position = new Vector3(0, 10, 0);
        EngineLoop.Run(0.1f);
        Assert.Equal(3f, walker.speed);
        Assert.True(face.activeSelf);
    }
}
