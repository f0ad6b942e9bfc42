/*
 * Runs Ralph through a Level2 or Level1 scene built by RalphScene, stepping the engine at 60
 * frames per second and checking his velocity, drag, push readiness and the hub's state. Each test
 * calls Hub.NewGame and then RalphScene.Boot before loading any scene, so the hub and its powers
 * are set before Ralph is built. StartLevel creates each test's extra objects ahead of Ralph
 * inside the scene builder and returns his controller. Input is driven through RalphScene.AimAt
 * and Click, which map world points to mouse positions through the main camera.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 15: moving Ralph with the push-jump, gravity, landings, the speed cap, speed pads, jump refills, the level 1 skip.</summary>
public class RalphTests
{
    /// <summary>
    /// Ralph is created inside the builder, after the test's own objects, so pads, ground and
    /// shards already exist when his scripts wake.
    /// </summary>
    private static RalphController StartLevel(Vector2 ralphAt, System.Action alsoBuild = null)
    {
        // Assigned only when the builder runs, so this stays null if the scene is never built.
        RalphController ralph = null;
        RalphScene.Load("Level2", () =>
        {
            if (alsoBuild != null)
            {
                alsoBuild();
            }
            ralph = RalphScene.Ralph(ralphAt);
        });
        // RalphScene.Load has already stepped one frame, so this extra frame lets the objects
        // created in the builder run a first update before the test acts.
        EngineLoop.Step(1f / 60f);
        return ralph;
    }

    [Fact]
    public void PushJumpGoesAwayFromTheAimAndGrowsWhileHeld()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2);
        RalphController ralph = StartLevel(new Vector2(0f, 0f));
        Rigidbody2D body = ralph.GetComponent<Rigidbody2D>();
        // A quarter second of free fall with Gravity force 16 drops him to well below -3 units per
        // second.
        EngineLoop.Run(0.25f);
        Assert.True(body.velocity.y < -3f, "gravity pulls him down");

        // Aim down-right: the push sends him up-left.
        RalphScene.AimAt((Vector2)ralph.transform.position + new Vector2(4f, -4f));
        Input.SetMouseButton(0, true);
        EngineLoop.Step(1f / 60f);
        Vector2 afterPress = body.velocity;
        // Aiming at (4, -4) from his position gives the unit direction (0.707, -0.707). The push
        // goes the opposite way, so x should be about -7, and the recorded click x rounds to 0.71.
        Assert.InRange(afterPress.x, -7.5f, -6.5f);
        Assert.True(afterPress.y > 2.5f);
        Assert.False(ralph.pushPowerReady);
        Assert.True(hub.audioManager.IsPlaying("Jump"));
        Assert.Equal(0.71f, hub.contextHints.ralphClick.x, 2);

        // Holding the button keeps pushing along the same line.
        EngineLoop.Run(0.3f);
        // Keeping the button down for 0.3 s must make x at least 3 units per second more negative
        // than right after the press.
        Assert.True(body.velocity.x < afterPress.x - 3f, "held push speeds him up: " + body.velocity);
        Input.SetMouseButton(0, false);
        EngineLoop.Step(1f / 60f);

        // In the air, with no ground touched, a second press does nothing.
        EngineLoop.Run(0.3f);
        Vector2 before = body.velocity;
        // Aiming right would push him further left. Only in-air drag may change x, and the 0.1
        // margin allows for that.
        RalphScene.Click(0, (Vector2)ralph.transform.position + Vector2.right * 4f);
        Assert.True(body.velocity.x < 0f && body.velocity.x >= before.x - 0.1f, "no push in the air: " + body.velocity);
    }

    [Fact]
    public void LandingOnSolidGroundGivesTheJumpBack()
    {
        Hub.NewGame();
        RalphScene.Boot(2);
        // The block is centered at y = -13 and is 20 tall, so its top is at y = -3.
        RalphController ralph = StartLevel(new Vector2(0f, 0f), () => RalphScene.Block("Ground", new Vector2(0f, -13f), new Vector2(40f, 20f)));
        Rigidbody2D body = ralph.GetComponent<Rigidbody2D>();

        // Aiming up, he pushes off downward; in the air his drag is 0.2.
        RalphScene.Click(0, (Vector2)ralph.transform.position + Vector2.up * 4f);
        Assert.False(ralph.pushPowerReady);
        Assert.Equal(0.2f, body.drag);

        // He falls onto the ground top at y = -3: dust where he touched, ground drag, the jump back.
        Assert.True(RalphScene.RunUntil(() => ralph.pushPowerReady, 2f));
        Assert.InRange(ralph.transform.position.y, -3.8f, -2f);
        Assert.Equal(0f, body.drag);
        GameObject dust = GameObject.Find("DustParticles(Clone)");
        Assert.NotNull(dust);
        Assert.InRange(dust.transform.position.y, -3.3f, -2.9f);

        float fallSpeed = body.velocity.y;
        // Aiming down pushes him up, so vertical speed must rise by more than 8 over the speed he
        // was falling at.
        RalphScene.Click(0, (Vector2)ralph.transform.position + Vector2.down * 4f);
        Assert.True(body.velocity.y > fallSpeed + 8f, "jumps again: " + body.velocity);
    }

    [Fact]
    public void SpeedCapHoldsUnlessASpeedPadUnlocksIt()
    {
        Hub.NewGame();
        RalphScene.Boot(2);
        SpeedPlatform capped = null;
        SpeedPlatform unlocking = null;
        RalphController ralph = StartLevel(new Vector2(0f, 0f), () =>
        {
            // This clamped pad sits just under Ralph's start, so his fall lands him on it.
            capped = Pad(new Vector2(0f, -1.5f), 90, true);
            // It is widened to 20 by 1 so that it spans x from -5 to 15 at height 10, where his
            // rising path crosses it.
            unlocking = Pad(new Vector2(5f, 10f), 0, false);
            unlocking.GetComponent<BoxCollider2D>().size = new Vector2(20f, 1f);
            unlocking.alsoResetJump = true;
        });
        Rigidbody2D body = ralph.GetComponent<Rigidbody2D>();

        // A clamped pad launches him straight up at 40, cut to the 24 cap.
        Assert.True(RalphScene.RunUntil(() => body.velocity.y > 0f, 1f));
        Assert.True(body.velocity.y > 30f);
        EngineLoop.Run(0.05f);
        Assert.InRange(body.velocity.magnitude, 20f, 24.01f);
        Assert.False(capped.isReady);

        // After a push on the way up, an unlocking pad with the jump reset throws him sideways at 40; the cap
        // comes back 0.5 s later at the speed he has, easing down to 24.
        RalphScene.Click(0, (Vector2)ralph.transform.position + Vector2.left * 4f);
        Assert.False(ralph.pushPowerReady);
        Assert.True(RalphScene.RunUntil(() => body.velocity.x > 30f, 5f));
        Assert.True(ralph.pushPowerReady);
        EngineLoop.Run(0.3f);
        Assert.True(body.velocity.magnitude > 36f, "unlocked: " + body.velocity);
        EngineLoop.Run(6f);
        // After 6 s the eased cap must have brought him back to about 24. The capped pad is
        // expected to be ready again by then.
        Assert.InRange(body.velocity.magnitude, 20f, 24.5f);
        Assert.True(capped.isReady);
    }

    [Fact]
    public void RefreshShardGivesTheJumpBackInTheAir()
    {
        Hub.NewGame();
        RalphScene.Boot(2);
        RefreshJump shard = null;
        RalphController ralph = StartLevel(new Vector2(0f, 0f), () =>
        {
            // The shard is a trigger on layer 0 tagged GreenShard, 2 units above Ralph, where an
            // upward push carries him through it.
            GameObject go = RalphScene.Block("Shard", new Vector2(0f, 2f), new Vector2(0.5f, 0.5f), "GreenShard", true, 0);
            go.AddComponent<SpriteRenderer>();
            shard = go.AddComponent<RefreshJump>();
        });
        RalphScene.Click(0, (Vector2)ralph.transform.position + Vector2.down * 4f);
        Assert.False(ralph.pushPowerReady);

        Assert.True(RalphScene.RunUntil(() => !shard.isReady, 1f));
        Assert.True(ralph.pushPowerReady);
        Assert.False(shard.GetComponent<SpriteRenderer>().enabled);

        // Aiming left pushes him right. This works only because the shard returned his jump.
        RalphScene.Click(0, (Vector2)ralph.transform.position + Vector2.left * 4f);
        Assert.True(ralph.GetComponent<Rigidbody2D>().velocity.x > 5f, "second jump in the air");
        EngineLoop.Run(2f);
        Assert.True(shard.isReady);
        Assert.True(shard.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void Level1SkipEndsTheIntroForAReturningPlayer()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(1);
        // A furthest level above 1 is what makes him count as a returning player here.
        hub.furthestLevel = 3;
        RalphController ralph = null;
        GameObject zalderenSprite = null;
        Text skipText = null;
        RalphScene.Load("Level1", () =>
        {
            skipText = new GameObject("WText").AddComponent<Text>();
            skipText.enabled = false;
            GameObject path = new GameObject("RalphHelperPath");
            RalphScene.Child(path, "From");
            RalphScene.Child(path, "To");
            zalderenSprite = new GameObject("ZalderenSprite");
            new GameObject("ZalderenHappy").AddComponent<OpeningRalph>().RalphAnimSprite = zalderenSprite;
            ralph = RalphScene.Ralph(Vector2.zero);
        });
        // One frame after loading lets the intro react before the asserts.
        EngineLoop.Step(1f / 60f);

        Assert.False(ralph.hasPushPower);
        Assert.True(ralph.level1PrePushPower);
        Assert.True(skipText.enabled);
        Assert.Equal("Press Left Mouse to skip", skipText.text);
        Assert.Null(GameObject.Find("RalphHelperPath"));

        // Ralph starts at the origin, so this world point lies 4 units to his left and the push
        // launches him right.
        RalphScene.Click(0, Vector2.left * 4f);
        Assert.False(skipText.enabled);
        Assert.False(zalderenSprite.activeSelf);
        Assert.True(ralph.GetComponent<Rigidbody2D>().velocity.x > 20f, "launched to the right, under the cap");
    }

    /// <summary>
    /// Builds a 2 by 1 trigger tagged SpeedPlatform on layer 0 with launch speed 40. The test
    /// comments take angle 90 as straight up and 0 as sideways.
    /// </summary>
    private static SpeedPlatform Pad(Vector2 at, int angle, bool clamp)
    {
        SpeedPlatform pad = RalphScene.Block("Pad", at, new Vector2(2f, 1f), "SpeedPlatform", true, 0).AddComponent<SpeedPlatform>();
        pad.speedPlatformBoi = 40;
        pad.overrideAngle = true;
        pad.angle = angle;
        pad.clampSpeed = clamp;
        return pad;
    }
}
