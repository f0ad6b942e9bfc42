/*
 * Boots the hub with chosen powers, builds Level2 scenes through RalphScene.Load callbacks, and
 * drives Ralph's powers through mouse clicks. RalphScene.Click(1, point) fires the second power
 * button at a world point, and RunUntil advances frames until a condition holds or a time limit
 * passes. The shared LightningBolt clone exposes TriggerCount and LastEnd, which the tests use to
 * count shots and find where a bolt stopped. Checks span the pickup sequence, crystal shot and
 * cluster, green crystal, lightning on machines, orbs and rotating arms, teleport, and magnets
 * switched by bolts.
 */
using DigitalRuby.LightningBolt;
using UnityEngine;
using Xunit;

/// <summary>Jobs 16-19: picking up powers, the crystal shot, lightning and teleport, magnets.</summary>
public class PowerTests
{
    [Fact]
    public void PickingUpAPowerGivesItToRalphAndTheHub()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2);
        RalphController ralph = null;
        Animator orb = null;
        RalphScene.Load("Level2", () =>
        {
            GameObject anim = RalphScene.Prefab("MagnetPowerAnim", typeof(PowerupAnimPlayer));
            anim.GetComponent<PowerupAnimPlayer>().powerUp = "magnet";
            // The pickup sits just below Ralph, who starts at the origin, so he reaches it without
            // input.
            GameObject pickup = RalphScene.Block("MagnetPowerUp", new Vector2(0f, -1f), Vector2.one, "Untagged", true, 0);
            orb = pickup.AddComponent<Animator>();
            pickup.AddComponent<PowerUpCollision>().gainPowerParticleAnimation = anim;
            ralph = RalphScene.Ralph(Vector2.zero);
        });

        // The steps happen in order: the orb's Collected flag, then the spawned anim. The power
        // arrives only later, within 2.2 s, and is then mirrored on the hub with the Powerup sound
        // and Ralph's ralph_Drown state.
        Assert.True(RalphScene.RunUntil(() => orb.GetBool("Collected"), 1f));
        Assert.True(RalphScene.RunUntil(() => GameObject.Find("MagnetPowerAnim(Clone)") != null, 1f));
        Assert.False(ralph.hasMagnetPower);
        Assert.True(RalphScene.RunUntil(() => ralph.hasMagnetPower, 2.2f));
        Assert.True(hub.hasMagnetPower);
        Assert.True(hub.audioManager.IsPlaying("Powerup"));
        Assert.True(ralph.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ralph_Drown"));
        // One frame after the power is granted, the anim clone is gone.
        EngineLoop.Step(1f / 60f);
        Assert.Null(GameObject.Find("MagnetPowerAnim(Clone)"));

        // The new power answers the second power button: a bolt.
        RalphScene.Click(1, (Vector2)ralph.transform.position + Vector2.right * 4f);
        Assert.Equal(1, GameObject.Find("LightningBolt(Clone)").GetComponent<LightningBoltScript>().TriggerCount);
        Assert.True(hub.audioManager.IsPlaying("EletricShot"));
    }

    [Fact]
    public void CrystalShotFormsAClusterOnTheWallItHits()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2);
        Projectile hit = null;
        Projectile miss = null;
        RalphScene.Load("Level2", () =>
        {
            // The wall spans x 3 to 4 and y -2 to 2, so a shot along y 0 hits its face at x 3 and
            // one along y 5 passes over it.
            RalphScene.Block("Wall", new Vector2(3.5f, 0f), new Vector2(1f, 4f));
            GameObject cluster = RalphScene.Prefab("Cluster", typeof(BoxCollider2D), typeof(Cluster));
            hit = Shot(new Vector2(0f, 0f), Vector2.right, cluster);
            miss = Shot(new Vector2(0f, 5f), Vector2.right, cluster);
        });

        // The hit shot is destroyed on impact. It leaves a cluster on the wall face at (3,0) whose
        // up points along -x, out of the wall toward the shooter.
        Assert.True(RalphScene.RunUntil(() => hit == null, 1f));
        GameObject formed = GameObject.Find("Cluster(Clone)");
        Assert.Equal(3f, formed.transform.position.x, 2);
        Assert.Equal(0f, formed.transform.position.y, 2);
        Assert.Equal(-1f, formed.transform.up.x, 2);
        // One frame later, the CrystalForm sound is playing.
        EngineLoop.Step(1f / 60f);
        Assert.True(hub.audioManager.IsPlaying("CrystalForm"));

        // The shot that meets nothing is gone after a second, leaving no cluster.
        Assert.True(miss != null);
        EngineLoop.Run(1f);
        Assert.True(miss == null);
        Assert.Single(Object.FindObjectsOfType<Cluster>());
    }

    [Fact]
    public void GreenCrystalLightsUpOnceRalphTouchesIt()
    {
        Hub.NewGame();
        RalphScene.Boot(2);
        GreenCrystal crystal = null;
        RalphScene.Load("Level2", () =>
        {
            crystal = RalphScene.Block("GreenCrystal", new Vector2(0f, -1.5f), Vector2.one, "Untagged", true, 0).AddComponent<GreenCrystal>();
            crystal.backG = Disabled("Back");
            crystal.frontG = Disabled("Front");
            crystal.particle = Disabled("Particle");
            crystal.lightEff = new GameObject("Light");
            crystal.lightEff.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
            RalphScene.Ralph(Vector2.zero);
        });

        Assert.True(RalphScene.RunUntil(() => crystal.backG.GetComponent<Animator>().enabled, 1f));
        Assert.True(crystal.frontG.GetComponent<Animator>().enabled && crystal.particle.GetComponent<Animator>().enabled);
        Assert.True(crystal.lightEff.transform.localScale.x < 0.65f);
        EngineLoop.Run(0.6f);
        Assert.Equal(Vector3.zero, crystal.lightEff.transform.localScale);
    }

    [Fact]
    public void LightningSwitchesMachinesOrbsAndRotatingPlatforms()
    {
        Hub.NewGame();
        RalphScene.Boot(2, magnet: true);
        RalphController ralph = null;
        MovePlatform machine = null;
        LightningORB orb = null;
        GameObject red = null;
        GameObject blue = null;
        MovePlatform rotato = null;
        RalphScene.Load("Level2", () =>
        {
            // Tall and wide targets, so Ralph's fall between the shots keeps them in the bolt's line.
            machine = Machine("Machine", new Vector2(4f, 0f), new Vector2(1f, 10f));
            RalphScene.Block("WaterBehind", new Vector2(7f, 0f), new Vector2(1f, 10f), "WaterPass");
            // The orb has two states and a sprite per state; red stuff starts active and blue
            // inactive, so a switch must flip both.
            orb = RalphScene.Block("Orb", new Vector2(-4f, 0f), new Vector2(1f, 10f), "LightningORB").AddComponent<LightningORB>();
            orb.gameObject.AddComponent<SpriteRenderer>();
            orb.Set("numberOfStates", 2).Set("modeSprites", new[] { new Sprite("Red"), new Sprite("Blue") });
            red = new GameObject("RedPlatform");
            blue = new GameObject("BluePlatform");
            blue.SetActive(false);
            orb.redStuff = new[] { red };
            orb.blueStuff = new[] { blue };
            // A 6-wide waiting machine 2 above Ralph with a rotating arm child at 90 degrees per
            // second.
            rotato = Machine("RotatoMachine", new Vector2(0f, 2f), new Vector2(6f, 1f));
            RalphScene.Child(rotato.gameObject, "Arm", typeof(RotatePlatform), typeof(Animator)).GetComponent<RotatePlatform>().speed = 90f;
            ralph = RalphScene.Ralph(Vector2.zero);
        });
        // One frame so Ralph's bolt clone exists before it is looked up.
        EngineLoop.Step(1f / 60f);
        LightningBoltScript bolt = GameObject.Find("LightningBolt(Clone)").GetComponent<LightningBoltScript>();

        // A bolt at the waiting machine clears its wait, and it then moves right by more than 0.3
        // in 0.5 s.
        RalphScene.Click(1, (Vector2)ralph.transform.position + Vector2.right * 4f);
        Assert.False(machine.wait);
        Assert.Equal(3.5f, bolt.LastEnd.x, 1);
        float machineX = machine.transform.position.x;
        EngineLoop.Run(0.5f);
        Assert.True(machine.transform.position.x > machineX + 0.3f, "the switched-on machine moves");

        // A bolt at the orb should set state to 2 and swap the red and blue objects.
        RalphScene.Click(1, (Vector2)ralph.transform.position + Vector2.left * 4f);
        Assert.Equal(2, orb.state);
        Assert.False(red.activeSelf);
        Assert.True(blue.activeSelf);

        // A bolt up at the rotating machine starts it and its arm with the arm's Animator speed at
        // 0. At 90 degrees per second the arm turns about 45 degrees in 0.5 s.
        RalphScene.Click(1, (Vector2)ralph.transform.position + Vector2.up * 4f);
        RotatePlatform arm = rotato.GetComponentInChildren<RotatePlatform>();
        Assert.False(rotato.wait);
        Assert.True(arm.go);
        Assert.Equal(0f, arm.GetComponent<Animator>().speed);
        EngineLoop.Run(0.5f);
        Assert.InRange(arm.transform.rotation.eulerAngles.z, 40f, 50f);

        // Nothing but water in reach: the bolt runs its full length of 7.
        Vector2 from = ralph.transform.position;
        RalphScene.Block("Water", from + Vector2.down * 4f, new Vector2(2f, 1f), "WaterPass");
        RalphScene.Click(1, from + Vector2.down * 4f);
        // TriggerCount is 4 here, one per click in this test.
        Assert.InRange(bolt.LastEnd.y, from.y - 7.5f, from.y - 6.9f);
        Assert.Equal(4, bolt.TriggerCount);
    }

    [Fact]
    public void TeleportCarriesRalphToTheSurfaceHeHits()
    {
        Hub.NewGame();
        CarryoverInfo hub = RalphScene.Boot(2, magnet: true, teleport: true);
        RalphController ralph = null;
        GameObject wall = null;
        RalphScene.Load("Level2", () =>
        {
            // 1.5 by 1, scaled 4 along x and turned upright: a wall 1 wide and 6 high, in one-unit pieces.
            wall = RalphScene.Block("TeleportSurface", new Vector2(5f, 0f), new Vector2(1.5f, 1f), "Teleport");
            wall.transform.localScale = new Vector3(4f, 1f, 1f);
            wall.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            wall.AddComponent<TeleportSurface>().Set("LeftPiece", RalphScene.Prefab("Left")).Set("RightPiece", RalphScene.Prefab("Right"))
                .Set("MiddlePiece", RalphScene.Prefab("Middle"));
            ralph = RalphScene.Ralph(Vector2.zero);
        });
        EngineLoop.Run(0.2f);
        // The wall's top piece centre is at y 2.5, half a unit below the 6-high wall's end at 3.
        // Its lossy x scale of 1 shows the pieces cancel the parent's 4 times scale.
        Transform top = wall.transform.Find("Right(Clone)");
        Assert.Equal(2.5f, top.position.y, 2);
        Assert.Equal(1f, top.lossyScale.x, 2);
        Rigidbody2D body = ralph.GetComponent<Rigidbody2D>();
        // The fall speed is captured after 0.2 s, so the velocity after teleport can be compared
        // to it.
        Vector2 fall = body.velocity;
        RalphLightning lightning = ralph.GetComponent<RalphLightning>();

        // The bolt right at the surface starts the teleport: time slows to 0.3, Ralph's collider
        // goes off and TeleportShot plays.
        RalphScene.Click(1, (Vector2)ralph.transform.position + Vector2.right * 4f);
        Assert.True(lightning.isTeleporting);
        Assert.Equal(0.3f, Time.timeScale);
        Assert.False(ralph.GetComponent<CircleCollider2D>().enabled);
        Assert.True(hub.audioManager.IsPlaying("TeleportShot"));

        // Ralph ends at x 4.05, just outside the wall's left face at 4.5, with his collider back
        // and gravity force 16. His vertical speed is the captured fall speed times 0.4 times 0.3:
        // a fall of -2 would give -0.24.
        Assert.True(RalphScene.RunUntil(() => !lightning.isTeleporting, 1f));
        Assert.Equal(4.05f, ralph.transform.position.x, 2);
        Assert.True(ralph.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(16f, ralph.GetComponent<Gravity>().force);
        Assert.Equal(fall.y * 0.4f * 0.3f, body.velocity.y, 1);
        Assert.Equal("Ralph", ralph.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite.name);
        // Within half a second, time scale is back to 1.
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SwitchedOnMagnetPullsRalphUp()
    {
        Hub.NewGame();
        RalphScene.Boot(2, magnet: true);
        RalphController ralph = null;
        Magnet magnet = null;
        Magnet other = null;
        RalphScene.Load("Level2", () =>
        {
            // Magnets wake before Ralph, so their pull comes before his Gravity's default pull each frame.
            magnet = MakeMagnet(new Vector2(0f, 5f), false);
            // Of the two magnets, this one at (-5,0) starts on and the one overhead at (0,5)
            // starts off.
            other = MakeMagnet(new Vector2(-5f, 0f), true);
            ralph = RalphScene.Ralph(Vector2.zero);
        });
        RalphLightning lightning = ralph.GetComponent<RalphLightning>();
        // This magnet is marked as the last one switched, so the test can see switching move that
        // mark.
        lightning.lastMagnet = other.gameObject;
        EngineLoop.Run(0.3f);
        Rigidbody2D body = ralph.GetComponent<Rigidbody2D>();
        Assert.True(body.velocity.y < -3f, "an off magnet does not hold him");

        // A bolt at the overhead magnet turns it on, turns the previous one off and makes it
        // lastMagnet. Within 0.5 s Ralph rises faster than 3.
        RalphScene.Click(1, (Vector2)ralph.transform.position + Vector2.up * 4f);
        Assert.True(magnet.activated);
        Assert.False(other.activated);
        Assert.Same(magnet.gameObject, lightning.lastMagnet);
        EngineLoop.Run(0.5f);
        Assert.True(body.velocity.y > 3f, "pulled up: " + body.velocity);

        // A second bolt switches it off again and he falls.
        RalphScene.Click(1, (Vector2)ralph.transform.position + Vector2.up * 4f);
        Assert.False(magnet.activated);
        Assert.Null(lightning.lastMagnet);
        EngineLoop.Run(1f);
        Assert.True(body.velocity.y < 0f);
    }

    private static Projectile Shot(Vector2 at, Vector2 direction, GameObject cluster)
    {
        GameObject go = TestScene.Make("CrystalShot", typeof(Rigidbody2D), typeof(Projectile));
        go.transform.position = at;
        // 0.4 scale, with a velocity of 8 units per second along the given direction.
        go.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        body.velocity = direction * 8f;
        Projectile shot = go.GetComponent<Projectile>();
        shot.direction = direction;
        // A layer mask with only the Solid layer's bit set, so the projectile treats that layer as
        // solid.
        shot.solidLayer = 1 << RalphScene.Solid;
        shot.crystalCluster = cluster;
        go.SetActive(true);
        return shot;
    }

    /// <summary>
    /// An object whose Animator starts disabled, so the crystal test can detect the moment the
    /// crystal enables it.
    /// </summary>
    private static GameObject Disabled(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Animator>().enabled = false;
        return go;
    }

    /// <summary>
    /// The tag doubles as the name; the platform starts waiting with direction right, so only a
    /// bolt sets it moving.
    /// </summary>
    private static MovePlatform Machine(string tag, Vector2 at, Vector2 size)
    {
        GameObject go = RalphScene.Block(tag, at, size, tag);
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        MovePlatform platform = go.AddComponent<MovePlatform>();
        platform.wait = true;
        platform.direction = Vector2.right;
        return platform;
    }

    /// <summary>
    /// A tagged Magnet on the Solid layer, with the child objects and particle and audio parts its
    /// fields point at. Its pull reaches 6 units.
    /// </summary>
    private static Magnet MakeMagnet(Vector2 at, bool on)
    {
        GameObject go = TestScene.Make("Magnet", typeof(BoxCollider2D), typeof(Magnet));
        go.tag = "Magnet";
        go.layer = RalphScene.Solid;
        go.transform.position = at;
        RalphScene.Child(go, "Background", typeof(SpriteRenderer));
        GameObject sounds = RalphScene.Child(go, "Sounds", typeof(SoundFollow));
        RalphScene.Child(sounds, "Static", typeof(SpatialSoundManager));
        Magnet magnet = go.GetComponent<Magnet>();
        magnet.activated = on;
        // playerLayer is a one-bit mask for the Player layer, built the same way as the shot's
        // solid mask.
        magnet.Set("playerLayer", (LayerMask)(1 << RalphScene.Player)).Set("length", 6f).Set("fadeSpeed", 1f).Set("maxFade", 1f)
            .Set("upwardsEffect", RalphScene.Child(go, "Arrows", typeof(ParticleSystem), typeof(Renderer)).GetComponent<ParticleSystem>())
            .Set("lightning", RalphScene.Child(go, "Sparks", typeof(ParticleSystem)).GetComponent<ParticleSystem>())
            .Set("audioOn", RalphScene.Child(go, "On", typeof(AudioSource)).GetComponent<AudioSource>())
            .Set("audioOff", RalphScene.Child(go, "Off", typeof(AudioSource)).GetComponent<AudioSource>())
            .Set("MiddlePiece", RalphScene.Prefab("MagnetPiece", typeof(SpriteRenderer), typeof(MagnetSprite)));
        go.SetActive(true);
        return magnet;
    }
}
