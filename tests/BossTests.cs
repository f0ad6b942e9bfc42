/*
 * Drives three boss fights through the EngineLoop clock and checks them by what can be seen: boss
 * HP, the doors' wait flags, positions, music, colours and which components remain. The static
 * Arena helpers build the gravity-free objects. Player, Platform and Prefab start from Obj, while
 * Box and Body add colliders and zero-gravity bodies. The world-2 tests register Boss2Arena as the
 * builder for Level22 and reach it through LoadBoss2. LoadBoss2 sets the hub's skip flags before
 * the scene loads, so the retry test meets a boss that is already past its intro. Every test
 * starts with Hub.NewGame and a boot before it builds anything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Objects the boss arenas share (no gravity: the scenes' floors are not built).</summary>
static class Arena
{
    /// <summary>
    /// The parent is set before the position. Because position is in world space, the object lands
    /// at (x, y, 0) wherever the parent sits.
    /// </summary>
    public static GameObject Obj(string name, float x, float y, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Extension on any component: it adds a BoxCollider2D to that component's object and returns
    /// the same component, so calls chain as in AddComponent&lt;StartBoss&gt;().Box(1, 1). The box
    /// is a trigger by default; the player and the boss pass false to get a solid box.
    /// </summary>
    public static T Box<T>(this T c, float w, float h, bool trigger = true) where T : Component
    {
        BoxCollider2D box = c.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return c;
    }

    public static void Body(GameObject go)
    {
        // A gravity scale of zero keeps each body where it was placed, so the positions asserted
        // later are not thrown off by falling.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
    }

    public static GameObject Player(float x, float y)
    {
        GameObject player = Obj("Ralph", x, y);
        // The world-2 tests later find the player by this tag.
        player.tag = "Player";
        Body(player);
        // A solid 1 by 1 box rather than the trigger default, so the player takes part in
        // collisions as a body.
        player.AddComponent<CamShakeSimple>().Box(1, 1, false);
        return player;
    }

    /// <summary>The player steps onto a spot for a few frames.</summary>
    public static void Touch(GameObject player, Vector3 at, float seconds = 0.1f)
    {
        // Velocity is zeroed first so the body carries no earlier motion away from the spot while
        // Run advances time.
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        player.transform.position = at;
        EngineLoop.Run(seconds);
    }

    /// <summary>A waiting MovePlatform (door or roof piece) with its PlatformIndi marker.</summary>
    public static MovePlatform Platform(string name, float x, float y, Vector2 direction)
    {
        GameObject go = Obj(name, x, y);
        Body(go);
        // The platform, its PlatformIndi and MovePlatform share one object, and the indicator
        // child starts inactive.
        go.AddComponent<PlatformIndi>().indicator = Obj("Indicator", x, y, go.transform);
        go.GetComponent<PlatformIndi>().indicator.SetActive(false);
        MovePlatform platform = go.AddComponent<MovePlatform>();
        platform.direction = direction;
        platform.speed = 2;
        // With wait set, the platform holds still at speed 2. The first test reads wait to see
        // when the doors are released and when they are held again.
        platform.wait = true;
        return platform;
    }

    public static GameObject Prefab(GameObject go)
    {
        // The template is then set active, so clones taken from it start active too.
        EngineLoop.MakePrefab(go);
        go.SetActive(true);
        return go;
    }
}

public class BossTests
{
    [Fact]
    public void ThreeHitsOpenTheFirstRoomAndRemoveTheBoss()
    {
        Hub.NewGame();
        Hub.Boot();
        Arena.Player(0, 0);
        MovePlatform left = Arena.Platform("DoorLeft", -5, 0, Vector2.up);
        MovePlatform right = Arena.Platform("DoorRight", 5, 0, Vector2.up);
        OpenDoors1 room = new GameObject("FirstRoom").AddComponent<OpenDoors1>();
        room.DoorLeft = left.gameObject;
        room.DoorRight = right.gameObject;
        BossHP1 boss = new GameObject("Boss1").AddComponent<BossHP1>();
        // One 60 Hz frame lets the new components start before any hit lands.
        EngineLoop.Step(1f / 60f);

        // Two back-to-back calls in the same frame leave HP at 2.
        boss.LoseHP();
        boss.LoseHP();
        Assert.Equal(2, boss.HP);
        // The 0.6 s gaps let time pass before each later hit. After the last hit, the boss object
        // is gone within one frame.
        EngineLoop.Run(0.6f);
        boss.LoseHP();
        EngineLoop.Run(0.6f);
        boss.LoseHP();
        EngineLoop.Step(1f / 60f);
        // Comparing with == null uses Unity's overloaded equality, which is true for a destroyed
        // object even though the C# reference is still held.
        Assert.True(boss == null);

        // After 2.2 s of rumble both doors move; after 3.75 s more the left one is held for 2 s.
        EngineLoop.Run(2f);
        // At 2.0 s both doors still wait; by 2.5 s both have been released, which brackets the 2.2
        // s rumble.
        Assert.True(left.wait && right.wait);
        EngineLoop.Run(0.5f);
        Assert.False(left.wait || right.wait);
        // The check comes 3.8 s later, just past the 3.75 s mark. The left door waits again, while
        // the right one has kept rising at speed 2 and is more than half a unit above it.
        EngineLoop.Run(3.8f);
        float leftY = left.transform.position.y;
        Assert.True(left.wait && right.transform.position.y > leftY + 0.5f);
        // 2.2 s covers the 2 s hold, after which the left door is expected to move up again.
        EngineLoop.Run(2.2f);
        Assert.True(left.transform.position.y > leftY);
    }

    /// <summary>Boss on the right, player at the origin; StartBoss at (-3,0), StartRP2 at (-3,5), stopBoss at (-5,0).</summary>
    static void Boss2Arena()
    {
        // The pooler, the player and a crosshair template come first, because the boss's fields
        // point at them.
        new GameObject("Pooler").AddComponent<ObjectPooler>();
        Arena.Player(0, 0);
        GameObject cross = TestScene.Make("Crosshair", typeof(SpriteRenderer), typeof(DestroyCross));
        cross.GetComponent<DestroyCross>().Box(1, 1);
        // TPboss2 at (20, 0) is where the boss returns after StartRP2 is touched; the test expects
        // it within 0.5 of that point.
        Arena.Obj("TPboss2", 20, 0);
        // The world-2 test finds both objects by these exact names. It expects the transform to
        // remove the first one's CollideWithboss and to clear the second one's isTilemap.
        Arena.Obj("06- UnDestructible", 0, -20).AddComponent<CollideWithboss>().isTilemap = true;
        Arena.Obj("CP2Plat", 0, -30).AddComponent<CollideWithboss>().isTilemap = true;

        // The boss is built with TestScene.Make and set active only at the end, after all its
        // fields are filled in.
        GameObject boss = TestScene.Make("TheBoss", typeof(AudioSource), typeof(BossMove));
        boss.transform.position = new Vector3(20, 0, 0);
        Arena.Body(boss);
        BossMove move = boss.GetComponent<BossMove>().Box(2, 2, false);
        GameObject sprite = Arena.Obj("Sprite", 20, 0, boss.transform);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>();
        move.rotatoSpeed = 5;
        move.speed = 10;
        move.middle = Arena.Obj("Middle", 0, 0).transform;
        // startPos0 at (20, 8) is the intro strike's target; the test expects the crosshair to sit
        // there with z 0.2.
        move.startPos0 = Arena.Obj("StartPos0", 20, 8).transform;
        move.crosshair = Arena.Prefab(cross);
        move.sigte = Arena.Obj("Sigte", 20, 0, boss.transform);
        move.nodeToMove = Arena.Obj("Node", 20, 0, boss.transform);
        // TilemapScript2 starts disabled; the change to phase 3 is expected to enable it.
        move.TilemapScript2 = Arena.Obj("Tilemap2", 0, -40).AddComponent<PlatformIndi>();
        move.TilemapScript2.enabled = false;
        boss.SetActive(true);

        // The trigger spots sit where the tests move the player: StartBoss at (-3, 0) begins the
        // fight and StartRP2 at (-3, 5) starts the transform. stopBoss is placed further left at
        // (-5, 0), beyond the origin where the player waits.
        StartBoss start = Arena.Obj("StartBoss", -3, 0).AddComponent<StartBoss>().Box(1, 1);
        start.script = move;
        start.startPos = Arena.Obj("StartPos", 15, 0).transform;
        Arena.Obj("StartRP2", -3, 5).AddComponent<StartRP2>().Box(1, 1).theBoss = boss;
        stopBoss stop = Arena.Obj("StopBoss", -5, 0).AddComponent<stopBoss>().Box(2, 2);
        stop.boss = boss;
        stop.sprite = sprite.GetComponent<SpriteRenderer>();
        // stuffToDestroy gets an empty array, so nothing extra is listed. kortslutninger holds the
        // single Circuit animator whose shorted flag the test reads.
        stop.stuffToDestroy = new GameObject[0];
        stop.kortslutninger = new[] { Arena.Obj("Circuit", -8, 2).AddComponent<Animator>() };
    }

    static BossMove LoadBoss2(CarryoverInfo hub, bool retry)
    {
        // Both skip flags take the retry value. False plays the intro and the transform; true is
        // expected to skip both.
        hub.boss2skipIntro = hub.boss2skipAnim = retry;
        // Registering the builder makes LoadScene fill Level22 with Boss2Arena. The following 0.1
        // s lets the new objects start before the boss is looked up by name.
        SceneManager.RegisterBuilder("Level22", Boss2Arena);
        SceneManager.LoadScene("Level22");
        EngineLoop.Run(0.1f);
        return GameObject.Find("TheBoss").GetComponent<BossMove>();
    }

    [Fact]
    public void World2BossPlaysItsIntroStrikesTransformsAndIsStopped()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot("Boss2_Aiming");
        BossMove move = LoadBoss2(hub, false);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject boss = move.gameObject;
        SpriteRenderer sprite = boss.GetComponentInChildren<SpriteRenderer>();

        // The intro strike aims at startPos0, marked by a crosshair; 3.5 s in the boss turns on the player.
        Arena.Touch(player, new Vector3(-3, 0, 0));
        player.transform.position = Vector3.zero;
        // Touching StartBoss has already set boss2skipIntro, while the boss still aims at
        // startPos0.
        Assert.True(hub.boss2skipIntro);
        Assert.Same(move.startPos0, move.player);
        EngineLoop.Run(0.8f);
        Assert.Equal(new Vector3(20, 8, 0.2f), move.crossTemp.transform.position);
        EngineLoop.Run(2.7f);
        Assert.Same(player.transform, move.player);
        // Its strike stops 1.4 units short of the player.
        float closest = float.MaxValue;
        for (int i = 0; i < 180; i++)
        {
            EngineLoop.Step(1f / 60f);
            closest = Mathf.Min(closest, boss.transform.position.magnitude);
        }
        // The range of 1.3 to 1.6 allows for the frame steps around the 1.4-unit stop.
        Assert.InRange(closest, 1.3f, 1.6f);

        // StartRP2: to TPboss2, a pause, then red for phase 3.
        Arena.Touch(player, new Vector3(-3, 5, 0));
        player.transform.position = Vector3.zero;
        EngineLoop.Run(3f);
        // After 3 s the boss is back within half a unit of TPboss2, and phase 3 has not started
        // yet. It is expected to start within the next 11.3 s.
        Assert.True(Vector3.Distance(boss.transform.position, new Vector3(20, 0, 0)) < 0.5f);
        Assert.False(move.phase3);
        EngineLoop.Run(11.3f);
        Assert.True(move.phase3 && hub.boss2skipAnim && move.TilemapScript2.enabled);
        Assert.Equal(Color.red, sprite.color);
        Assert.Equal(PlayMusic.MUSIC_TRACK.boss2_evolved, hub.musicPlayer.currentlyPlaying);
        Assert.Null(GameObject.Find("06- UnDestructible").GetComponent<CollideWithboss>());
        Assert.False(GameObject.Find("CP2Plat").GetComponent<CollideWithboss>().isTilemap);

        // The phase-3 strike flies through the player's spot into stopBoss.
        EngineLoop.Run(3f);
        // The BossMove component has been removed, but the boss object remains, retagged, moved to
        // layer 9 and still changing colour.
        Assert.True(move == null);
        Assert.Equal("Untagged", boss.tag);
        Assert.Equal(9, boss.layer);
        Assert.Equal(PlayMusic.MUSIC_TRACK.boss2_end, hub.musicPlayer.currentlyPlaying);
        Assert.True(GameObject.Find("Circuit").GetComponent<Animator>().GetBool("shorted"));
        EngineLoop.Run(3f);
        // Three seconds later the sprite has been tinted to dark grey.
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1), sprite.color);
    }

    [Fact]
    public void World2BossRetrySkipsTheIntroAndTheTransform()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot("Boss2_Aiming");
        BossMove move = LoadBoss2(hub, true);
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        // On a retry the boss starts at (15, 3) instead of the (20, 0) where the builder put it,
        // and one touch of StartBoss is enough for it to aim at the player.
        Assert.Equal(new Vector3(15, 3, 0), move.transform.position);
        Arena.Touch(player, new Vector3(-3, 0, 0));
        Assert.Same(player.transform, move.player);
        // Touching StartRP2 then jumps straight to phase 3. doingRP2 stays false and the evolved
        // music plays at once.
        Arena.Touch(player, new Vector3(-3, 5, 0));
        Assert.True(move.phase3 && !move.doingRP2);
        Assert.Equal(PlayMusic.MUSIC_TRACK.boss2_evolved, hub.musicPlayer.currentlyPlaying);
        Assert.False(GameObject.Find("CP2Plat").GetComponent<CollideWithboss>().isTilemap);
    }

    [Fact]
    public void World3BossLosesAHitPointForEachHomingDrillThatReachesIt()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        // The player starts at x = 10, across the gap from the boss at x = 0.
        GameObject player = Arena.Player(10, 0);
        GameObject drill = TestScene.Make("Drill", typeof(DrillShot));
        Arena.Body(drill);
        DrillShot shot = drill.GetComponent<DrillShot>().Box(0.5f, 0.5f);
        shot.go = true;
        shot.speed = 8;
        shot.rotatoSpeed = 3;
        // Part2 starts inactive and is expected to become active once the boss's hp reaches 0.
        GameObject nextPart = Arena.Obj("Part2", 0, 0);
        nextPart.SetActive(false);

        GameObject boss = TestScene.Make("Boss3", typeof(DrillSpawner), typeof(Boss3_1_movement), typeof(Boss3Part1));
        Boss3Part1 part = boss.GetComponent<Boss3Part1>().Box(4, 10);
        boss.GetComponent<DrillSpawner>().drill = Arena.Prefab(drill);
        // The boss gets two positions, (0, 1) and (0, -1), and the loop expects it to alternate
        // between them.
        boss.GetComponent<Boss3_1_movement>().Set("positions", new[] { Arena.Obj("Pos1", 0, 1).transform, Arena.Obj("Pos2", 0, -1).transform });
        part.Set("drillSpawners", new[] { boss.GetComponent<DrillSpawner>() }).Set("nextPart", nextPart);
        boss.SetActive(true);

        // Each pass takes one hit. From hp % 2 the boss should stand at y = 1 when hp is 3, at y =
        // -1 when hp is 2, and at y = 1 again when hp is 1.
        for (int hp = 3; hp > 0; hp--)
        {
            // The boss moves to its next spot, then a drill leaves it for the player.
            EngineLoop.Run(1.05f);
            // The single drill in flight this round is kept, so its destruction can be checked by
            // reference.
            DrillShot flying = Object.FindObjectOfType<DrillShot>();
            Assert.True(Vector3.Distance(new Vector3(0, hp % 2 == 1 ? 1 : -1, 0), boss.transform.position) < 0.01f);
            EngineLoop.Run(1f);
            Assert.True(flying.transform.position.x > 3);
            Assert.Equal(hp, part.hp);
            // The player dodges to the far side: the drill turns and runs into the boss.
            player.transform.position = new Vector3(-10, 0, 0);
            EngineLoop.Run(2f);
            Assert.True(flying == null);
            Assert.Equal(hp - 1, part.hp);
            // The player goes back to x = 10 so the next drill again flies away from the boss
            // first.
            player.transform.position = new Vector3(10, 0, 0);
        }
        Assert.True(nextPart.activeSelf);
        Assert.Equal(PlayMusic.MUSIC_TRACK.boss3_part1_end, hub.musicPlayer.currentlyPlaying);
        // Five more seconds with no drill in the scene shows that no drill is fired after the last
        // hit.
        EngineLoop.Run(5f);
        Assert.Null(Object.FindObjectOfType<DrillShot>());
    }
}
