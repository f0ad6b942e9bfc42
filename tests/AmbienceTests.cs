/*
 * Builds small scenes from the game's level-dressing components, runs them on the simulated engine
 * loop and checks what a player would see or hear: the time scale, waterfall segments, lava setup,
 * light alpha, activated object trees, the secret-room sign and the background captives' loops.
 * Each test first clears state with EngineLoop.Reset, or with Hub.NewGame and Hub.Boot when it
 * needs the CarryoverInfo hub. Objects come from TestScene.Make or the helpers below. Their
 * serialized fields are filled through Set by field name, and they are activated only after that.
 * EngineLoop.Run advances simulated seconds and EngineLoop.Step a single frame.
 */
using System;
using System.Linq;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 39: level ambience — slowed time, waterfalls, lava, lights, secrets, activators, the background captives.</summary>
public class AmbienceTests
{
    /// <summary>
    /// One frame at 60 frames a second; the loops below step by it so they can sample state every
    /// frame, 360 steps being 6 s.
    /// </summary>
    private const float Frame = 1f / 60f;

    /// <summary>
    /// Puts a trigger box at the given point, so moving the player onto that point puts it in the
    /// zone and moving it 5 units away takes it out.
    /// </summary>
    private static GameObject Zone(string name, Vector2 at, params Type[] scripts)
    {
        GameObject go = TestScene.Make(name, scripts);
        go.transform.position = at;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// Passing false to SetParent keeps the new object's local position of zero, so the child
    /// starts exactly at its parent's position.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = new GameObject(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// Registers the object as a prefab with the engine loop; spawned copies carry the "(Clone)"
    /// suffix that GameObject.Find looks for in the last test.
    /// </summary>
    private static GameObject Prefab(string name, params Type[] components)
    {
        return EngineLoop.MakePrefab(new GameObject(name, components));
    }

    /// <summary>
    /// Timeline: with the player 5 units out, the scale stays 1. After 0.9 s inside it is 0.1. By
    /// 1.5 s inside it has begun rising, which is why the lower bound sits just above 0.1. By 4 s
    /// it is back at 1, and leaving and re-entering does not slow time again.
    /// </summary>
    [Fact]
    public void MatrixZoneSlowsTimeForARealSecondThenEasesBackOnce()
    {
        EngineLoop.Reset();
        Zone("Matrix", Vector2.zero, typeof(DankMatrixEffect)).SetActive(true);
        GameObject ralph = TestScene.Player(new Vector2(5, 0));
        EngineLoop.Run(0.2f);
        Assert.Equal(1f, Time.timeScale);

        ralph.transform.position = Vector3.zero;
        EngineLoop.Run(0.9f);
        Assert.Equal(0.1f, Time.timeScale);

        EngineLoop.Run(0.6f);
        Assert.InRange(Time.timeScale, 0.1001f, 0.2f);

        EngineLoop.Run(2.5f);
        Assert.Equal(1f, Time.timeScale);

        ralph.transform.position = new Vector3(5, 0, 0);
        EngineLoop.Run(0.2f);
        ralph.transform.position = Vector3.zero;
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// The floor's 1-unit-high box centred at y 5.1 has its top at 5.6, which is where the splash
    /// must land, 4.4 units below the source at y 10.
    /// </summary>
    [Fact]
    public void WaterfallFallsToTheFloorInWholeSegmentsAndIsCulledFarFromThePlayer()
    {
        EngineLoop.Reset();
        int solid = LayerMask.NameToLayer("Solid");
        GameObject floor = new GameObject("Floor") { layer = solid };
        floor.transform.position = new Vector3(0, 5.1f, 0);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        // Starting the player 30 units above the source puts every segment and the splash out of
        // range, so the first checks find all 10 segments built but culled.
        GameObject ralph = TestScene.Player(new Vector2(0, 40));
        GameObject go = TestScene.Make("Waterfall", typeof(WaterfallSource));
        go.transform.position = new Vector3(0, 10, 0);
        Child(go, "Sound", typeof(SoundFollow));
        WaterfallSource fall = go.GetComponent<WaterfallSource>();
        fall.Set("segmentPrefab", Prefab("Segment", typeof(Animator), typeof(SpriteRenderer)))
            .Set("splashPrefab", Prefab("Splash", typeof(Animator), typeof(SpriteRenderer)))
            .Set("collisionLayer", (LayerMask)(1 << solid)).Set("raycastOffset", 0.5f);
        go.SetActive(true);

        EngineLoop.Run(0.1f);
        Assert.Equal(10, fall.Segments.Count);
        Assert.DoesNotContain(fall.Segments, s => s.GO.activeSelf);
        Assert.False(fall.splashGO.activeSelf);

        // With the player level with the fall, three full segments and a fourth scaled to 0.4 in y
        // draw the drop, while the other six stay inactive.
        ralph.transform.position = new Vector3(0, 5, 0);
        EngineLoop.Run(0.1f);
        Assert.Equal(4, fall.Segments.Count(s => s.GO.activeSelf));
        Assert.True(fall.Segments[3].GO.activeSelf);
        Assert.Equal(0.4f, fall.Segments[3].GO.transform.localScale.y, 0.001f);
        Assert.Equal(1f, fall.Segments[2].GO.transform.localScale.y);
        Assert.True(fall.splashGO.activeSelf);
        Assert.Equal(5.6f, fall.splashGO.transform.position.y, 0.001f);
    }

    /// <summary>
    /// Worked numbers for a 9-by-1 lava at x 10: the sound's waypoints lie 4 units either side of
    /// the centre (6 and 14) and the light is stretched to 9. Heat is emitted at 90 a second from a
    /// shape 9.2 wide at y -0.25.
    /// </summary>
    [Fact]
    public void LavaSetsUpItsSoundSplashesAndHeatFromItsWidth()
    {
        Hub.NewGame();
        Hub.Boot();
        // Heat waves are switched on in the graphics settings before the lava is activated; the
        // heat particle checks below run with this setting on.
        CarryoverInfo.Instance.graphicsSettings.heatWaves = true;
        GameObject lava = TestScene.Make("Lava", typeof(LavaEffects));
        lava.transform.position = new Vector3(10, 0, 0);
        Child(lava, "Light");
        Child(lava, "lavaSplash", typeof(Animator), typeof(SpriteRenderer));
        SoundFollow sound = Child(lava, "Sound", typeof(SoundFollow)).GetComponent<SoundFollow>();
        ParticleSystem heat = Child(lava, "Heat Distortion System", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        lava.GetComponent<LavaEffects>().Set("size", new Vector2(9, 1));
        lava.SetActive(true);

        EngineLoop.Run(0.1f);
        Assert.True(sound.waypoints[0] == new Vector2(6, 0) && sound.waypoints[1] == new Vector2(14, 0));
        Assert.Equal(9f, lava.transform.Find("Light").localScale.x);
        // The original splash child stays inactive; the splashes that play are its clones, found
        // below by the name lavaSplash(Clone).
        Assert.False(lava.transform.Find("lavaSplash").gameObject.activeSelf);
        Assert.Equal(90f, heat.emission.rateOverTime.constant);
        Assert.Equal(9.2f, heat.shape.scale.x, 0.001f);
        Assert.Equal(-0.25f, heat.transform.position.y);

        // After 3.3 more seconds three splash clones exist, each with its play flag set and each
        // within 4.1 units of the centre, inside the lava's half-width of 4.5.
        EngineLoop.Run(3.3f);
        Animator[] splashes = lava.GetComponentsInChildren<Animator>().Where(a => a.name == "lavaSplash(Clone)").ToArray();
        Assert.Equal(3, splashes.Length);
        foreach (Animator splash in splashes)
        {
            Assert.True(splash.GetBool("play"));
            Assert.InRange(splash.transform.localPosition.x, -4.1f, 4.1f);
        }
    }

    /// <summary>
    /// The default lamp must dip to about 0.5 alpha (0.43 to 0.57) and climb back above 0.92. The
    /// soft lamp, fading toward 0.7, must fall below 0.78 and recover the same way, and the machine
    /// light must blink and buzz at least once in 6 s.
    /// </summary>
    [Fact]
    public void LightsFadeDownAndBackAndMechanicalLightsBlinkWithABuzz()
    {
        EngineLoop.Reset();
        GameObject lamp = TestScene.Make("Lamp", typeof(SpriteRenderer), typeof(LightFlicker));
        ParticleSystem dust = Child(lamp, "Dust", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        lamp.SetActive(true);
        // A lamp that dims only to 0.7 comes back up as well.
        GameObject soft = TestScene.Make("SoftLamp", typeof(SpriteRenderer), typeof(LightFlicker));
        soft.GetComponent<LightFlicker>().fadeToAlpha = 0.7f;
        soft.SetActive(true);
        GameObject machine = TestScene.Make("MachineLight", typeof(SpriteRenderer), typeof(MechanicalLightFlicker));
        SpriteRenderer glow = Child(machine, "Glow", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The glow starts disabled, so finding it enabled while the bulb and sparks are off proves
        // a blink happened.
        glow.enabled = false;
        Renderer sparks = Child(machine, "Sparks", typeof(ParticleSystem), typeof(Renderer)).GetComponent<Renderer>();
        AudioSource buzz = Child(machine, "Buzz", typeof(AudioSource)).GetComponent<AudioSource>();
        buzz.clip = new AudioClip("buzz", 0.3f);
        machine.SetActive(true);
        SpriteRenderer lampLight = lamp.GetComponent<SpriteRenderer>();
        SpriteRenderer bulb = machine.GetComponent<SpriteRenderer>();

        float dimmest = 1f;
        float brightestAfter = 0f;
        float softDimmest = 1f;
        float softBrightestAfter = 0f;
        bool blinked = false;
        bool buzzed = false;
        for (int i = 0; i < 360; i++)
        {
            EngineLoop.Step(Frame);
            dimmest = Mathf.Min(dimmest, lampLight.color.a);
            // Brightness is tracked only after the dip below 0.6, so the maximum measures the
            // return from the dimmest point, not the starting alpha of 1.
            if (dimmest < 0.6f)
            {
                brightestAfter = Mathf.Max(brightestAfter, lampLight.color.a);
            }
            softDimmest = Mathf.Min(softDimmest, soft.GetComponent<SpriteRenderer>().color.a);
            if (softDimmest < 0.78f)
            {
                softBrightestAfter = Mathf.Max(softBrightestAfter, soft.GetComponent<SpriteRenderer>().color.a);
            }
            // All three must hold in the same frame: bulb off, glow on, sparks off.
            blinked |= !bulb.enabled && glow.enabled && !sparks.enabled;
            buzzed |= buzz.isPlaying;
        }
        Assert.InRange(dimmest, 0.43f, 0.57f);
        Assert.True(brightestAfter > 0.92f);
        Assert.True(softBrightestAfter > 0.92f);
        // The dust child's colour over lifetime follows the lamp's alpha to within 0.05 at the end
        // of the run.
        Assert.Equal(lampLight.color.a, dust.colorOverLifetime.color.color.a, 0.05f);
        Assert.True(blinked);
        Assert.True(buzzed);
    }

    /// <summary>
    /// Lamp and door are inactive themselves, not only through their parent, so the first check
    /// proves the activator turns on every object in the tree and the last check proves it turns
    /// every one off. The Close zone ignores the player and reacts only to the box.
    /// </summary>
    [Fact]
    public void ActivatorsSwitchTheWholeTreeForThePlayerOrForTheirChosenObject()
    {
        EngineLoop.Reset();
        GameObject secret = new GameObject("Secret");
        GameObject room = Child(secret, "Room");
        GameObject lamp = Child(room, "Lamp");
        GameObject door = Child(secret, "Door");
        lamp.SetActive(false);
        door.SetActive(false);
        secret.SetActive(false);
        GameObject box = new GameObject("Box");
        box.transform.position = new Vector3(20, 0, 0);
        // Zero gravity keeps the box at y 0, so moving it to x 10 places it inside the Close zone.
        box.AddComponent<Rigidbody2D>().gravityScale = 0f;
        box.AddComponent<BoxCollider2D>();
        GameObject open = Zone("Open", new Vector2(0, 0), typeof(ObjectActivator));
        open.GetComponent<ObjectActivator>().Set("objToActivate", secret).Set("SetActive", true);
        open.SetActive(true);
        GameObject close = Zone("Close", new Vector2(10, 0), typeof(ObjectActivator));
        close.GetComponent<ObjectActivator>().Set("objToActivate", secret).Set("SetActive", false)
            .Set("notPlayerCollision", true).Set("collisionObject", box);
        close.SetActive(true);
        // The player starts at x 5, between the two zones, touching neither.
        GameObject ralph = TestScene.Player(new Vector2(5, 0));

        ralph.transform.position = Vector3.zero;
        EngineLoop.Run(0.1f);
        Assert.True(new[] { secret, room, lamp, door }.All(g => g.activeSelf));

        ralph.transform.position = new Vector3(10, 0, 0);
        EngineLoop.Run(0.1f);
        // The player standing in Close changes nothing, because that zone waits for its collision
        // object.
        Assert.True(lamp.activeInHierarchy);

        box.transform.position = new Vector3(10, 0, 0);
        EngineLoop.Run(0.1f);
        Assert.True(new[] { secret, room, lamp, door }.All(g => !g.activeSelf));
    }

    /// <summary>
    /// With level 3's secret marked found, the name text is filled within 0.5 s, while the sign
    /// appears later, between 0.5 and 1.1 s.
    /// </summary>
    [Fact]
    public void SecretRoomShowsThePlayersNameAndTheSignOnceTheSecretIsFound()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.playerName = "Ada";
        hub.currentLevel = 3;
        hub.levelDataList[3].foundSecret = true;
        Image sign = new GameObject("Sign").AddComponent<Image>();
        sign.enabled = false;
        TextMesh name = new GameObject("Name", typeof(TextMesh), typeof(NameOnSecret)).GetComponent<TextMesh>();
        // skiltet is the Image that CheckSecretFound enables.
        new GameObject("Check").AddComponent<CheckSecretFound>().skiltet = sign;

        EngineLoop.Run(0.5f);
        Assert.Equal("Ada", name.text);
        Assert.False(sign.enabled);
        EngineLoop.Run(0.6f);
        Assert.True(sign.enabled);
    }

    /// <summary>
    /// The zapper, the teleporter and the wheel pusher share one bolt prefab and run together. The
    /// test first waits for the teleport, then checks bolts, coil and wheel 2.5 s later.
    /// </summary>
    [Fact]
    public void BackgroundCaptivesRunTheirLightningTeleportAndWheelLoops()
    {
        EngineLoop.Reset();
        // An ObjectPooler object is placed in the scene before any captive is activated.
        new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        GameObject bolt = Prefab("Bolt", typeof(LightningBoltScript));
        // LightningStart and LightningEnd are the bolt's end points; one bolt's end is later
        // expected at the coil raised by 0.8, that is (3, 0.8, 0).
        Child(bolt, "LightningStart");
        Child(bolt, "LightningEnd");
        GameObject impact = Prefab("Impact");

        GameObject zapped = TestScene.Make("Zapped", typeof(AudioSource), typeof(RalphSlaveLightning));
        zapped.GetComponent<AudioSource>().clip = new AudioClip("zap", 0.5f);
        GameObject coil = new GameObject("Coil", typeof(Animator));
        coil.transform.position = new Vector3(3, 0, 0);
        zapped.GetComponent<RalphSlaveLightning>().Set("lightningBoltPrefab", bolt).Set("teslaCoil", coil.transform)
            .Set("lightningImpactAnimation", impact);
        zapped.SetActive(true);

        Sprite standing = new Sprite("standing");
        Sprite beaming = new Sprite("beaming");
        GameObject jumper = TestScene.Make("Jumper", typeof(AudioSource), typeof(SpriteRenderer), typeof(RalphSlaveTeleport));
        jumper.GetComponent<SpriteRenderer>().sprite = standing;
        Transform first = new GameObject("Dest1") { transform = { position = new Vector3(4, 5, 0) } }.transform;
        Transform second = new GameObject("Dest2") { transform = { position = new Vector3(8, 5, 0) } }.transform;
        Animator charger = new GameObject("Charger", typeof(Animator)).GetComponent<Animator>();
        jumper.GetComponent<RalphSlaveTeleport>().Set("teleportBoltPrefab", bolt).Set("tpDestination1", first).Set("tpDestination2", second)
            .Set("teleportChargerAnimator", charger).Set("teleportStartAnimation", Prefab("TpStart")).Set("teleportEndAnimation", Prefab("TpEnd"))
            .Set("teleportSprite", beaming);
        jumper.SetActive(true);

        GameObject cart = new GameObject("Cart");
        Child(cart, "Wheel", typeof(RotateThis));
        GameObject pusher = TestScene.Make("Pusher", typeof(Rigidbody2D), typeof(MovePlatform), typeof(RalphSlaveWheel));
        pusher.transform.SetParent(cart.transform);
        pusher.GetComponent<Rigidbody2D>().gravityScale = 0f;
        pusher.GetComponent<MovePlatform>().wait = true;
        Child(pusher, "RotatingRalph", typeof(RotateThis));
        pusher.GetComponent<RalphSlaveWheel>().Set("pushParticles", Prefab("Push", typeof(ParticleSystem)));
        pusher.SetActive(true);

        bool sawBeam = false;
        // Steps at most 240 frames (4 s) and stops on the first frame the jumper stands exactly at
        // the first destination, noting whether the beaming sprite showed on the way.
        for (int i = 0; i < 240 && jumper.transform.position != first.position; i++)
        {
            EngineLoop.Step(Frame);
            sawBeam |= jumper.GetComponent<SpriteRenderer>().sprite == beaming;
        }
        EngineLoop.Run(0.5f);
        Assert.Equal(first.position, jumper.transform.position);
        Assert.True(sawBeam);
        // After the extra 0.5 s the jumper has its standing sprite back and the charger animator's
        // play flag is set.
        Assert.Same(standing, jumper.GetComponent<SpriteRenderer>().sprite);
        Assert.True(charger.GetBool("play"));

        EngineLoop.Run(2.5f);
        LightningBoltScript[] bolts = UnityEngine.Object.FindObjectsOfType<LightningBoltScript>();
        Assert.Equal(2, bolts.Length);
        Assert.True(bolts.All(b => b.TriggerCount >= 1));
        Assert.Contains(bolts, b => b.transform.Find("LightningEnd").position == new Vector3(3, 0.8f, 0));
        Assert.True(coil.GetComponent<Animator>().GetBool("play"));
        Assert.NotNull(GameObject.Find("Impact(Clone)"));

        MovePlatform platform = pusher.GetComponent<MovePlatform>();
        // The pusher's platform picks a speed between 1.6 and 2.4. The cart's wheel spins at 100
        // times that and the rotating captive at 300 times, so a speed of 2 gives 200 and 600.
        Assert.InRange(platform.speed, 1.6f, 2.4f);
        Assert.Equal(100f * platform.speed, cart.transform.Find("Wheel").GetComponent<RotateThis>().speed, 0.01f);
        Assert.Equal(300f * platform.speed, pusher.transform.Find("RotatingRalph").GetComponent<RotateThis>().speed, 0.01f);
        // wait was set true before activation, so finding it false shows the pusher started the
        // platform.
        Assert.False(platform.wait);
        Assert.NotNull(GameObject.Find("Push(Clone)"));
    }
}
