/*
 * Tests how the critters react to Ralph: his heavy landing, his coming near, a sloped ceiling, a
 * turned spider, and the phobia settings that hide them. Each test loads Level2 through RalphScene
 * with a builder that lays out Ralph and the critters. Critter makes a still, animated trigger;
 * Walker makes a body under Gravity with a watch circle. Results are read from public fields, from
 * fields fetched with Get, and from animator flags.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 24: rats, spiders, lizzards and robodogs react to Ralph and to his slam; the phobia options hide them.</summary>
public class CritterTests
{
    [Fact]
    public void HeavyLandingSlamsEveryCritterAround()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2);
        RalphController ralph = null;
        Spider spider = null;
        Lizzard lizzard = null;
        Rat rat = null;
        RalphScene.Load("Level2", () =>
        {
            // The ground block is 60 wide, with its top at y = 0 under everyone, and Ralph drops
            // onto it from y = 30.
            RalphScene.Block("Ground", new Vector2(0f, -10f), new Vector2(60f, 20f));
            // Every critter sits within 6 units of x = 0, where Ralph lands, well inside the
            // 13-unit reach.
            Walker<RoboDog>(new Vector2(-6f, 0.6f));
            spider = Critter<Spider>(new Vector2(3f, 1f));
            lizzard = Critter<Lizzard>(new Vector2(-3f, 1f));
            rat = Walker<Rat>(new Vector2(6f, 0.6f));
            ralph = RalphScene.Ralph(new Vector2(0f, 30f));
        });
        // One second in, Ralph is still falling and no spider dances yet.
        EngineLoop.Run(1f);
        Assert.Equal(0, hub.spidersDancing);

        // After more than 1.5 s in the air at speed, the landing slams everything within 13 units (the robodog,
        // first in line, takes the slam without a reaction).
        Assert.True(RalphScene.RunUntil(() => GameObject.Find("DustParticles(Clone)") != null, 2f));
        float landedAt = Time.time;
        Assert.True(hub.audioManager.IsPlaying("HitGround"));
        Assert.Equal(1, hub.spidersDancing);
        Assert.True(spider.GetComponent<Animator>().GetBool("isDancing"));
        Assert.Equal(landedAt, rat.Get<float>("lastTime"));
        Assert.True(rat.Get<float>("idleShiftTime") > rat.Get<float>("timeToPass"), "the rat holds still for its whole idle");
        Assert.Equal(landedAt, lizzard.Get<float>("lastTime"));

        // The lizzard runs away from where Ralph landed.
        EngineLoop.Run(2f);
        Assert.True(lizzard.transform.position.x < -8f, "fled to " + lizzard.transform.position);
    }

    [Fact]
    public void LizzardFleesAndRatWatchesWhenRalphComesNear()
    {
        Hub.NewGame();
        RalphScene.Boot(2);
        Lizzard lizzard = null;
        Rat rat = null;
        RalphScene.Load("Level2", () =>
        {
            // The lizzard sits 2 units below Ralph and the rat 8 units below him, and the rat is
            // expected to start watching only after the first 0.5 s.
            lizzard = Critter<Lizzard>(new Vector2(0f, -2f));
            rat = Walker<Rat>(new Vector2(0f, -8f));
            RalphScene.Ralph(Vector2.zero);
        });
        EngineLoop.Run(0.5f);
        Assert.False(rat.ralphWatching);
        Assert.True(RalphScene.RunUntil(() => rat.ralphWatching, 1f));
        EngineLoop.Run(2f);
        Assert.True(lizzard.transform.position.y > 3f, "fled up its own way: " + lizzard.transform.position);
    }

    [Fact]
    public void TurnedSpiderWalksAheadAndRatOnASlopedCeilingTiltsWithIt()
    {
        Hub.NewGame();
        RalphScene.Boot(2);
        Spider spider = null;
        Rat rat = null;
        RalphScene.Load("Level2", () =>
        {
            // A ceiling whose underside above the rat slopes by 30 degrees.
            GameObject rock = new GameObject("Rock") { layer = RalphScene.Solid };
            // The circle's centre is at (-10, 0.4 + 17.32), and 17.32 is 10 times the square root
            // of 3. That puts the point (0, 0.4) exactly 20 units, one radius, from the centre,
            // where the tangent slopes by 30 degrees.
            rock.transform.position = new Vector2(-10f, 0.4f + 17.32f);
            rock.AddComponent<CircleCollider2D>().radius = 20f;
            // The rat's solidLayer is a mask holding only the rock's Solid layer bit.
            rat = Walker<Rat>(Vector2.zero).Set("solidLayer", (LayerMask)(1 << RalphScene.Solid));
            spider = Critter<Spider>(new Vector2(30f, 0f));
            spider.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            RalphScene.Ralph(new Vector2(60f, 0f));
        });
        Gravity gravity = rat.GetComponent<Gravity>();
        // The loop pulls the rat upward for up to 420 frames (7 s at 60 Hz) and stops as soon as
        // it tilts.
        for (int i = 0; i < 420 && rat.transform.rotation.eulerAngles.z == 0f; i++)
        {
            gravity.Pull(Vector2.up);
            EngineLoop.Step(1f / 60f);
        }
        // The tilt is expected to match the 30-degree slope to one decimal place.
        Assert.Equal(30f, rat.transform.rotation.eulerAngles.z, 1);

        // Just started walking, which lasts at least a second.
        Assert.True(RalphScene.RunUntil(() => spider.Get<object>("currentState").ToString() == "walking"
            && Time.time - spider.Get<float>("lastTime") < 0.1f, 10f));
        Vector3 at = spider.transform.position;
        EngineLoop.Step(1f / 60f);
        // One frame later the spider's motion points along its own up axis, which after the
        // 90-degree turn is world -x. The dot product must exceed 0.99.
        Assert.True(Vector3.Dot((spider.transform.position - at).normalized, spider.transform.up) > 0.99f);
    }

    [Fact]
    public void PhobiaOptionsHideTheirCritters()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2);
        // All four phobia options are on, and the robodog is expected to remain.
        hub.gameplaySettings.spiders = true;
        hub.gameplaySettings.lizzards = true;
        hub.gameplaySettings.rats = true;
        hub.gameplaySettings.bats = true;
        GameObject[] critters = null;
        RalphScene.Load("Level2", () =>
        {
            RalphScene.Ralph(new Vector2(0f, 30f));
            critters = new[]
            {
                Critter<Spider>(new Vector2(3f, 0f)).gameObject, Critter<Lizzard>(new Vector2(5f, 0f)).gameObject,
                Walker<Rat>(new Vector2(7f, 0f)).gameObject, Critter<Bat>(new Vector2(9f, 0f)).gameObject,
            };
            Walker<RoboDog>(new Vector2(11f, 0f));
        });
        EngineLoop.Step(1f / 60f);
        foreach (GameObject critter in critters)
        {
            // One frame after loading, each of the four critters is inactive.
            Assert.False(critter.activeSelf, critter.name + " hidden");
        }
        Assert.NotNull(Object.FindObjectOfType<RoboDog>());
    }

    /// <summary>A critter that keeps its place: an animated trigger on the critter layer.</summary>
    private static T Critter<T>(Vector2 at) where T : Component
    {
        // The object is named after the component type, for example Spider.
        GameObject go = TestScene.Make(typeof(T).Name, typeof(Animator), typeof(BoxCollider2D), typeof(T));
        go.layer = RalphScene.Critters;
        go.transform.position = at;
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    /// <summary>A walking critter: a body under Gravity (held at its height), a watch circle and a squeak.</summary>
    private static T Walker<T>(Vector2 at) where T : Component
    {
        GameObject go = TestScene.Make(typeof(T).Name, typeof(Rigidbody2D), typeof(Gravity), typeof(Animator), typeof(BoxCollider2D),
            typeof(CircleCollider2D), typeof(AudioSource), typeof(T));
        go.layer = RalphScene.Critters;
        go.transform.position = at;
        go.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
        // FreezePositionY holds the walker's height while Gravity works with a force of 16.
        go.GetComponent<Gravity>().force = 16f;
        CircleCollider2D circle = go.GetComponent<CircleCollider2D>();
        circle.isTrigger = true;
        circle.radius = 2f;
        // Only a Rat gets its circle field filled; other walkers keep the trigger circle on the
        // object without a reference to it.
        if (go.GetComponent<Rat>() != null)
        {
            go.GetComponent<Rat>().circle = circle;
        }
        go.SetActive(true);
        return go.GetComponent<T>();
    }
}
