using System;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

/// <summary>Job 22: platforms that carve the tilemap and break blocks; the custom rule tiles.</summary>
public class TilemapTests
{
    /// <summary>
    /// Tests compare tiles with Assert.Same, so every ground tile is this one object.
    /// </summary>
    private static readonly MyTile Rock = new MyTile();

    // The scene's pooler and the crumble prefab that the carvers register.
    private static GameObject Pooler()
    {
        // The pooler has to exist before any carver registers the crumble prefab.
        new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        return EngineLoop.MakePrefab(new GameObject("Crumble"));
    }

    // A tilemap at the origin, tagged Destructible, filled over the cells [x0..x1] x [y0..y1], with a box collider over them.
    private static Tilemap Ground(string name, int x0, int x1, int y0, int y1, bool withCollider = true)
    {
        GameObject go = new GameObject(name);
        go.tag = "Destructible";
        Tilemap map = go.AddComponent<Tilemap>();
        for (int x = x0; x <= x1; x++)
        {
            for (int y = y0; y <= y1; y++)
            {
                map.SetTile(new Vector3Int(x, y, 0), Rock);
            }
        }
        if (withCollider)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(x1 - x0 + 1, y1 - y0 + 1);
            // Cells cover [x, x+1); for cells 3..6 the box is 4 wide with its centre at (3+6+1)/2
            // = 5.
            box.offset = new Vector2((x0 + x1 + 1) / 2f, (y0 + y1 + 1) / 2f);
        }
        return map;
    }

    private static GameObject Body(string name, Vector2 at, Vector2 size, params Type[] scripts)
    {
        GameObject go = TestScene.Make(name, scripts);
        go.transform.position = at;
        // No gravity, so only the platform scripts move the body.
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    private static void Child(GameObject parent, string name, Vector2 local, Vector2 size)
    {
        GameObject child = new GameObject(name);
        BoxCollider2D box = child.AddComponent<BoxCollider2D>();
        box.size = size;
        // A trigger, so it detects tiles without pushing against them.
        box.isTrigger = true;
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = local;
    }

    // A carving platform moving right at speed 5, with its carving collider on its front face.
    private static MovePlatform Carver(Tilemap map, GameObject crumble, params Tilemap[] others)
    {
        // A height of 3 centred at y 1.5 covers y 0..3.
        GameObject platform = Body("Carver", new Vector2(0, 1.5f), new Vector2(1, 3), typeof(MovePlatform), typeof(DestroyPlatform));
        // Height 2.8 covers y 0.1..2.9, so rows 0 to 2 are carved and row 3 is not.
        Child(platform, "DestroyTilesCollider", new Vector2(0.5f, 0), new Vector2(0.2f, 2.8f));
        MovePlatform mover = platform.GetComponent<MovePlatform>();
        mover.speed = 5f;
        mover.direction = Vector2.right;
        DestroyPlatform carver = platform.GetComponent<DestroyPlatform>();
        carver.tilemap = map;
        carver.Set("otherTileMaps", others).Set("earthCrumbleParticles", crumble);
        platform.SetActive(true);
        return mover;
    }

    [Fact]
    public void CarvingPlatformSlowsAndClearsTheColumnItsFrontCovers()
    {
        Hub.NewGame();
        Hub.Boot();
        GameObject crumble = Pooler();
        Tilemap ground = Ground("Ground", 3, 6, 0, 3);
        Tilemap decor = Ground("Decor", 3, 6, 0, 3, false);
        MovePlatform mover = Carver(ground, crumble, decor);

        EngineLoop.Run(0.75f);
        // The front reaches x 3 after about 0.48 s; by 0.75 s the platform has slowed to 0.75.
        Assert.Equal(0.75f, mover.speed);
        Assert.NotNull(ground.GetTile(new Vector3Int(3, 0, 0)));

        EngineLoop.Run(0.35f);
        Assert.Equal(5f, mover.speed);
        foreach (Tilemap map in new[] { ground, decor })
        {
            for (int y = 0; y < 3; y++)
            {
                // Decor has no collider, yet it is cleared too because it is passed as one of the
                // other tilemaps.
                Assert.Null(map.GetTile(new Vector3Int(3, y, 0)));
            }
            Assert.Same(Rock, map.GetTile(new Vector3Int(3, 3, 0)));
            Assert.Same(Rock, map.GetTile(new Vector3Int(4, 1, 0)));
        }

        // Turned a quarter (read back as 89.9999) to carve upward, it clears the row at its front's top corner.
        Tilemap roof = Ground("Roof", 18, 21, 1, 3);
        GameObject turned = Body("Turned", new Vector2(20f, 0.5f), new Vector2(1, 3), typeof(MovePlatform), typeof(DestroyPlatform));
        // After the quarter turn, the 2.8 length runs along x: 20 ± 1.4 covers columns 18 to 21.
        Child(turned, "DestroyTilesCollider", new Vector2(0.5f, 0), new Vector2(1.6f, 2.8f));
        turned.transform.rotation = Quaternion.Euler(0f, 0f, 89.9999f);
        turned.GetComponent<MovePlatform>().Set("speed", 5f).Set("direction", Vector2.up);
        turned.GetComponent<DestroyPlatform>().Set("tilemap", roof).Set("otherTileMaps", new Tilemap[0]).Set("earthCrumbleParticles", crumble);
        turned.SetActive(true);
        EngineLoop.Run(0.6f);
        for (int x = 18; x <= 21; x++)
        {
            Assert.Null(roof.GetTile(new Vector3Int(x, 2, 0)));
            Assert.Same(Rock, roof.GetTile(new Vector3Int(x, 1, 0)));
        }
    }

    [Fact]
    public void CarvingPlatformBreaksShakingBlocksAndDestroyMeBlocksThatReleaseTheirPlatform()
    {
        Hub.NewGame();
        Hub.Boot();
        GameObject crumble = Pooler();
        // A tilemap the carver never reaches; only the blocks are hit.
        Tilemap ground = Ground("Ground", 20, 20, 0, 0);
        GameObject shaky = Body("Shaky", new Vector2(3, 1.5f), Vector2.one, typeof(ShakePlatform1));
        shaky.tag = "Destructible";
        shaky.SetActive(true);
        GameObject falling = Body("Falling", new Vector2(6, 8), Vector2.one, typeof(MovePlatform));
        // A waiting platform stays still until its DestroyMe block breaks.
        falling.GetComponent<MovePlatform>().wait = true;
        falling.GetComponent<MovePlatform>().direction = Vector2.down;
        falling.SetActive(true);
        GameObject block = new GameObject("Block") { tag = "Destructible" };
        block.transform.position = new Vector3(6, 1.5f, 0);
        block.AddComponent<BoxCollider2D>();
        block.AddComponent<DestroyMe>().platformToFall = falling;
        MovePlatform mover = Carver(ground, crumble);

        EngineLoop.Run(0.6f);
        Assert.Equal(0.75f, mover.speed);
        Assert.True(shaky != null);

        EngineLoop.Run(0.4f);
        // A Destructible shaking block is destroyed, and the carver returns to full speed.
        Assert.True(shaky == null);
        Assert.Equal(5f, mover.speed);
        Assert.True(falling.GetComponent<MovePlatform>().wait);

        EngineLoop.Run(1.2f);
        Assert.True(block == null);
        Assert.False(falling.GetComponent<MovePlatform>().wait);
        Assert.True(falling.transform.position.y < 8f);
    }

    [Fact]
    public void BossPlatformShakesFirstThenCarvesEveryRowItPushesThroughAtFullSpeed()
    {
        Hub.NewGame();
        Hub.Boot();
        GameObject crumble = Pooler();
        Tilemap ground = Ground("Ground", 0, 3, 2, 5);
        GameObject boss = Body("Boss", new Vector2(1.5f, 0), new Vector2(3, 1), typeof(Boss3MovePlat), typeof(ShakePlatform), typeof(DestroyPlatform));
        // Spikes 2.6 wide cover x 0.2..2.8, so columns 0 to 2 are carved and column 3 is kept.
        Child(boss, "Spikes", new Vector2(0, 0.6f), new Vector2(2.6f, 0.2f));
        Boss3MovePlat mover = boss.GetComponent<Boss3MovePlat>();
        mover.direction = Vector2.up;
        mover.roboSpeed = 2f;
        boss.GetComponent<ShakePlatform>().Set("shakeTime", 0.3f);
        boss.GetComponent<DestroyPlatform>().tilemap = ground;
        boss.GetComponent<DestroyPlatform>().Set("earthCrumbleParticles", crumble);
        boss.SetActive(true);

        EngineLoop.Run(0.1f);
        Assert.True(boss.GetComponent<ShakePlatform>().isShaking);
        EngineLoop.Run(0.4f);
        // The 0.3 s shake is over before the boss starts carving.
        Assert.False(boss.GetComponent<ShakePlatform>().isShaking);

        EngineLoop.Run(2.5f);
        Assert.True(boss.GetComponent<DestroyPlatform>().isBoss);
        // Unlike the carver, the boss does not slow while carving.
        Assert.Equal(2f, mover.roboSpeed);
        for (int y = 2; y <= 5; y++)
        {
            for (int x = 0; x <= 2; x++)
            {
                Assert.Null(ground.GetTile(new Vector3Int(x, y, 0)));
            }
            Assert.Same(Rock, ground.GetTile(new Vector3Int(3, y, 0)));
        }
    }

    [Fact]
    public void DestroyTilemapBreaksTheTileItTouchesAndThrowsCrumbleBeyondIt()
    {
        // This test needs no game state, only a clean engine loop.
        EngineLoop.Reset();
        GameObject crumble = Pooler();
        Tilemap ground = Ground("Ground", 3, 6, 0, 3);
        // Width 1 at x 2.4 reaches 2.9; moving at 1 unit/s, it touches cell x 3 after about 0.1 s.
        GameObject drill = Body("Drill", new Vector2(2.4f, 1.5f), Vector2.one, typeof(DestroyTilemap));
        drill.GetComponent<DestroyTilemap>().tilemapGameObject = ground.gameObject;
        drill.GetComponent<DestroyTilemap>().Set("doShake", false).Set("crumbleObj", crumble);
        drill.GetComponent<Rigidbody2D>().velocity = Vector2.right;
        drill.SetActive(true);

        EngineLoop.Run(0.3f);
        // At y 1.5 only row 1 is touched; the cells around it must stay.
        Assert.Null(ground.GetTile(new Vector3Int(3, 1, 0)));
        Assert.Same(Rock, ground.GetTile(new Vector3Int(3, 0, 0)));
        Assert.Same(Rock, ground.GetTile(new Vector3Int(3, 2, 0)));
        Assert.Same(Rock, ground.GetTile(new Vector3Int(4, 1, 0)));
        GameObject thrown = GameObject.Find("Crumble(Clone)");
        Assert.NotNull(thrown);
        Assert.InRange(thrown.transform.position.x, 3.9f, 4.2f);
        // Crumble is drawn at z -3, in front of the tilemap.
        Assert.Equal(-3f, thrown.transform.position.z);
    }

    [Fact]
    public void RuleTilesMatchTheirOwnNeighbourKinds()
    {
        MyTile grass = new MyTile();
        MyTile dirt = new MyTile();
        // Using the name sibings as it stands.
        grass.sibings.Add(dirt);
        Assert.True(grass.RuleMatch(MyTile.Neighbor.Sibing, dirt));
        Assert.False(grass.RuleMatch(MyTile.Neighbor.Sibing, Rock));
        Assert.True(grass.RuleMatch(MyTile.Neighbor.This, grass));
        // NotThis matches any other tile, including a sibling.
        Assert.True(grass.RuleMatch(MyTile.Neighbor.NotThis, dirt));

        RuleNeighborTile edge = new RuleNeighborTile();
        // Null matches an empty cell.
        Assert.True(edge.RuleMatch(RuleNeighborTile.Neighbor.Null, null));
        Assert.False(edge.RuleMatch(RuleNeighborTile.Neighbor.Null, grass));
        Assert.True(edge.RuleMatch(RuleNeighborTile.Neighbor.NotNull, grass));
        Assert.False(edge.RuleMatch(RuleNeighborTile.Neighbor.This, grass));
    }
}
