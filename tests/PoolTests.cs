/*
 * Exercises ObjectPooler, where each queued ObjectPool becomes a set of inactive child instances.
 * Spawn activates one at a position, optionally under a parent; a used-up pool either reuses its
 * oldest hand-out or, if allowed to grow, makes another. Despawn deactivates an instance and
 * returns it under the pooler. The tests cover pools queued by a wall and by Ralph, reuse order,
 * growth, and a null result for an unpooled prefab. They also check that a spike and a crosshair
 * come back reset for their next use.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 38: pooled effects. Scripts queue pools in ObjectPooler.IncommingPools from Awake or Start; Spawn hands an
/// instance out, Despawn takes it back (IPoolable lets FlyingSpike and DestroyCross reset themselves).
/// </summary>
public class PoolTests
{
    [Fact]
    public void BossSmashingAWallSpawnsItsCrumblesFromThePool()
    {
        Hub.NewGame();
        // This test makes its own pooler; the wall queues its crumble pool into it on waking.
        ObjectPooler pooler = new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        GameObject crumble = CameraTests.Prefab("Crumble");
        GameObject wall = TestScene.Make("Wall", typeof(BoxCollider2D), typeof(CollideWithboss));
        wall.transform.position = new Vector3(5, 0, 0);
        // crumblePos offsets are taken from the wall at (5,0), so the crumbles should appear at
        // (5,1) and (5,-1). Fields are set by their names as the component spells them.
        wall.GetComponent<CollideWithboss>().Set("spawnCrubmle", true).Set("crumbleObj", crumble)
            .Set("crumblePos", new[] { new Vector3(0, 1, 0), new Vector3(0, -1, 0) }).dontStopMove = true;
        wall.SetActive(true);
        // Zero gravity keeps the boss on the wall's line, so its later velocity carries it
        // straight in.
        GameObject boss = new GameObject("TheBoss", typeof(Rigidbody2D), typeof(BoxCollider2D));
        boss.GetComponent<Rigidbody2D>().gravityScale = 0;
        // One frame is enough for the queued pool to be built: two inactive children, one per
        // crumble offset.
        EngineLoop.Step(1f / 60f);
        Assert.Equal(2, pooler.transform.childCount);
        Assert.All(Children(pooler), c => Assert.False(c.activeSelf));

        // At 5 units per second the boss covers the 5 units to the wall within the second. The
        // wall should then be destroyed, with both pooled crumbles out at their offsets.
        boss.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        EngineLoop.Run(1f);
        Assert.True(wall == null);
        GameObject[] crumbles = Children(pooler);
        Assert.Equal(2, crumbles.Length);
        Assert.All(crumbles, c => Assert.True(c.activeSelf));
        Assert.Contains(crumbles, c => c.transform.position == new Vector3(5, 1, 0));
        Assert.Contains(crumbles, c => c.transform.position == new Vector3(5, -1, 0));
    }

    /// <summary>
    /// Lists the pooler's direct children in sibling order; the asserts expect pooled instances
    /// there both before first use and after despawn.
    /// </summary>
    private static GameObject[] Children(ObjectPooler pooler)
    {
        return Enumerable.Range(0, pooler.transform.childCount).Select(i => pooler.transform.GetChild(i).gameObject).ToArray();
    }

    [Fact]
    public void UsedUpPoolReusesTheInstanceHandedOutLongestAgoAndAGrowingPoolMakesMore()
    {
        Hub.NewGame();
        // Ralph's Awake queues 4 dust particles (no growth) and 1 ground crumble that may grow.
        RalphController ralph = CameraTests.Ralph();
        GameObject dust = ralph.Get<GameObject>("dustParticles");
        ObjectPooler pooler = ObjectPooler.Instance;

        // Five spawns from a pool of four. The first four are distinct, and the fifth takes back
        // given[0], the oldest, which stays active and moves to (4,0,0).
        GameObject[] given = Enumerable.Range(0, 5).Select(i => pooler.Spawn(dust, new Vector3(i, 0, 0), Quaternion.identity)).ToArray();
        Assert.Equal(4, given.Take(4).Distinct().Count());
        Assert.Same(given[0], given[4]);
        Assert.True(given[4].activeSelf);
        Assert.Equal(new Vector3(4, 0, 0), given[4].transform.position);

        // A free instance goes first; with none free, the oldest hand-out (given[1]) is taken.
        pooler.Despawn(given[2]);
        Assert.False(given[2].activeSelf);
        // The hand-out order is now 1, 3, 0, 2, so with nothing free the next spawn takes
        // given[1].
        Assert.Same(given[2], pooler.Spawn(dust, Vector3.zero, Quaternion.identity));
        Assert.Same(given[1], pooler.Spawn(dust, Vector3.zero, Quaternion.identity));

        GameObject crumble = ralph.Get<GameObject>("GroundCrumbleParticles");
        // This pool has one instance but may grow, so a second spawn makes a new instance while
        // the first stays out.
        GameObject first = pooler.Spawn(crumble, Vector3.zero, Quaternion.identity);
        GameObject second = pooler.Spawn(crumble, Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf && second.activeSelf);

        // No pool was queued for this prefab, so Spawn returns null instead of making one.
        Assert.Null(pooler.Spawn(CameraTests.Prefab("NoPool"), Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void FlyingSpikeThatHitAnEdgeComesBackReset()
    {
        Hub.NewGame();
        ObjectPooler pooler = new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        GameObject prefab = CameraTests.Prefab("FlyingSpike", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(FlyingSpike));
        prefab.GetComponent<Rigidbody2D>().gravityScale = 0;
        prefab.GetComponent<FlyingSpike>().direction = Vector2.up;
        prefab.GetComponent<FlyingSpike>().speed = 5;
        // One spike, queued directly; it flies up at 5 toward the edge trigger at y 3.
        pooler.IncommingPools.Add(new ObjectPool(prefab, prefab.name, 1));
        GameObject edge = new GameObject("Edge", typeof(BoxCollider2D));
        edge.tag = "edge";
        edge.transform.position = new Vector3(0, 3, 0);
        edge.GetComponent<BoxCollider2D>().isTrigger = true;

        GameObject spike = pooler.Spawn(prefab, Vector3.zero, Quaternion.identity);
        // Flipped x scale, so the later reuse can show the scale was reset.
        spike.transform.localScale = new Vector3(-1, 1, 1);
        EngineLoop.Run(1f);
        Assert.True(spike.GetComponent<Animator>().GetBool("Impact"));
        Assert.False(spike.GetComponent<BoxCollider2D>().enabled);
        // The hit sets the Impact flag and turns off the collider, leaving the spike short of the
        // edge.
        Assert.InRange(spike.transform.position.y, 1.4f, 1.6f);

        // The impact animation's end calls DestroySelf.
        spike.GetComponent<FlyingSpike>().DestroySelf();
        Assert.False(spike.activeSelf);
        Assert.Same(pooler.transform, spike.transform.parent);

        // The same single instance comes back with collider on, unit scale and direction right,
        // not the prefab's up. It then travels 2.5 units along x in 0.5 s at speed 5, with y held
        // at -5.
        Assert.Same(spike, pooler.Spawn(prefab, new Vector3(0, -5, 0), Quaternion.identity));
        Assert.True(spike.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(Vector3.one, spike.transform.localScale);
        Assert.Equal(Vector2.right, spike.GetComponent<FlyingSpike>().direction);
        EngineLoop.Run(0.5f);
        Assert.Equal(2.5f, spike.transform.position.x, 1);
        Assert.Equal(-5f, spike.transform.position.y);
    }

    [Fact]
    public void CrosshairFollowsItsTargetBlinksAndGoesBackToThePool()
    {
        Hub.NewGame();
        ObjectPooler pooler = new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        GameObject crosshair = CameraTests.Prefab("Crosshair", typeof(SpriteRenderer), typeof(DestroyCross));
        // As BossMove's Awake queues it: one crosshair, so only one is ever up.
        pooler.IncommingPools.Add(new ObjectPool(crosshair, crosshair.name, 1, false));
        GameObject player = new GameObject("Ralph");
        player.transform.position = new Vector3(2, 3, 0);

        // As BossMove's strike does: the crosshair on the player, parented to him, then its sequence.
        GameObject cross = pooler.Spawn(crosshair, new Vector3(2, 3, 0.2f), player.transform.rotation, player.transform);
        cross.GetComponent<DestroyCross>().StartSeq();
        SpriteRenderer sprite = cross.GetComponent<SpriteRenderer>();
        // 0.25 s in, the sequence has faded the alpha to mid-way; by 0.55 s it is fully opaque
        // again.
        EngineLoop.Run(0.25f);
        Assert.InRange(sprite.color.a, 0.3f, 0.7f);
        player.transform.position = new Vector3(4, 3, 0);
        EngineLoop.Run(0.3f);
        Assert.Equal(1f, sprite.color.a);
        Assert.Equal(new Vector3(4, 3, 0.2f), cross.transform.position);

        // After 2 more seconds the sequence has ended: inactive, back under the pooler, and handed
        // out again on the next spawn.
        EngineLoop.Run(2f);
        Assert.False(cross.activeSelf);
        Assert.Same(pooler.transform, cross.transform.parent);
        Assert.Same(cross, pooler.Spawn(crosshair, Vector3.zero, Quaternion.identity, player.transform));
    }
}
