/*
 * Tests the camera around Ralph: the follow rig and its zoom, the screen shake, a pooled effect
 * that follows him, and the free debug camera with a parallax layer. Ralph() builds the shared
 * setup. It makes a pooler, a CameraGroup template holding the main camera, and a disabled
 * controller whose Awake creates the rig instance (camInst) from that template. Prefab makes the
 * templates that the controller and the pooler clone, and Zone places trigger strips that set the
 * zoom. The tests move Ralph only by setting his body's velocity and advancing EngineLoop.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Job 37: the camera rig that Ralph's Awake makes from its cameraGroup prefab follows him, zoom zones zoom it,
/// CamShakeSimple shakes the main camera, pooled effects travel with Ralph; the debug free camera and parallax.
/// </summary>
public class CameraTests
{
    /// <summary>
    /// Ralph as the level holds him, a Player-tagged body. Only his Awake runs (it makes the rig and queues his
    /// effect pools); his own play is the movement job's, so the controller stays disabled.
    /// </summary>
    internal static RalphController Ralph()
    {
        new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
        GameObject rig = Prefab("CameraGroup", typeof(SmoothFollow2D));
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        // The camera is a child of the rig template at z = -10, so the rig clone carries its own
        // main camera, found later by tag through Camera.main.
        cam.transform.SetParent(rig.transform);
        cam.transform.localPosition = new Vector3(0, 0, -10);

        GameObject ralph = TestScene.Make("Ralph", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(CamShakeSimple), typeof(RalphController));
        ralph.tag = "Player";
        ralph.GetComponent<Rigidbody2D>().gravityScale = 0;
        RalphController controller = ralph.GetComponent<RalphController>();
        controller.enabled = false;
        controller.cameraGroup = rig;
        // Set calls chain here to fill four effect fields with templates. The two effects that
        // travel with Ralph carry TrueFollow.
        controller.Set("pushParticles", Prefab("PushParticles", typeof(TrueFollow))).Set("jumpEffect", Prefab("JumpEffect", typeof(TrueFollow)))
            .Set("dustParticles", Prefab("Dust")).Set("GroundCrumbleParticles", Prefab("GroundCrumble"));
        ralph.SetActive(true);
        return controller;
    }

    /// <summary>An asset outside the scene, as Instantiate and the pooler clone it.</summary>
    internal static GameObject Prefab(string name, params System.Type[] components)
    {
        // The components are added after MakePrefab, so they belong to the template itself.
        GameObject prefab = EngineLoop.MakePrefab(new GameObject(name));
        foreach (System.Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    private static void Zone(float x, bool zoomOut)
    {
        GameObject zone = new GameObject("ZoomZone", typeof(BoxCollider2D));
        zone.transform.position = new Vector3(x, 0, 0);
        zone.GetComponent<BoxCollider2D>().isTrigger = true;
        zone.GetComponent<BoxCollider2D>().size = new Vector2(1, 10);
        // Each zone is a 1 by 10 trigger strip across Ralph's path, and zooming out adds 4 to the
        // view size.
        ZoomScript zoom = zone.AddComponent<ZoomScript>().Set("zoomOutAmount", 4f);
        zoom.zoomOut = zoomOut;
    }

    [Fact]
    public void RigFollowsRalphAndZoomZonesZoomItOutAndBackIn()
    {
        Hub.NewGame();
        Hub.Boot();
        RalphController ralph = Ralph();
        Transform rig = ralph.camInst.transform;
        Camera cam = rig.GetComponentInChildren<Camera>();
        Rigidbody2D body = ralph.GetComponent<Rigidbody2D>();
        Zone(3, true);
        Zone(12, false);

        // Half a second at (6, 3) carries Ralph to about (3, 1.5). The rig's lag keeps it short of
        // him on both axes.
        body.velocity = new Vector2(6, 3);
        EngineLoop.Run(0.5f);
        Assert.Same(ralph.transform, rig.GetComponent<SmoothFollow2D>().target);
        Assert.InRange(rig.position.x, 1f, 2.9f);
        Assert.InRange(rig.position.y, 0.5f, 1.45f);
        // The rig widens the view with Ralph's speed.
        Assert.InRange(cam.orthographicSize, 5.1f, 5.7f);

        // Another half second at speed 6 ends near (6, 1.5), past the zoom-out strip at x = 3.
        // After 3 s at rest the rig has settled on him, and the size has grown from 5 to 9, which
        // is the base plus zoomOutAmount 4.
        body.velocity = new Vector2(6, 0);
        EngineLoop.Run(0.5f);
        body.velocity = Vector2.zero;
        EngineLoop.Run(3f);
        Assert.Equal(6f, rig.position.x, 1);
        Assert.Equal(1.5f, rig.position.y, 1);
        Assert.Equal(9f, cam.orthographicSize, 1);

        // 1.5 s more at speed 6 moves him from 6 to about 15, over the zoom-in strip at x = 12,
        // and the size returns to 5.
        body.velocity = new Vector2(6, 0);
        EngineLoop.Run(1.5f);
        body.velocity = Vector2.zero;
        EngineLoop.Run(3f);
        Assert.Equal(5f, cam.orthographicSize, 1);
    }

    [Fact]
    public void EndingCameraFollowsOnlyUpAndDownWithoutZooming()
    {
        Hub.NewGame();
        Hub.Boot();
        RalphController ralph = Ralph();
        // With Init_Ending active, 1 s at (6, 6) and then 2 s at rest leave the rig at x = 0 while
        // its y settles on Ralph's 6. The size stays at exactly 5.
        GameObject ending = TestScene.Make("Init", typeof(Init_Ending));
        ending.GetComponent<Init_Ending>().zalderen = new GameObject("Zalderen");
        ending.SetActive(true);

        ralph.GetComponent<Rigidbody2D>().velocity = new Vector2(6, 6);
        EngineLoop.Run(1f);
        ralph.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        EngineLoop.Run(2f);
        Assert.Equal(0f, ralph.camInst.transform.position.x);
        Assert.Equal(6f, ralph.camInst.transform.position.y, 1);
        Assert.Equal(5f, Camera.main.orthographicSize);
    }

    [Fact]
    public void CamShakeShakesTheMainCameraOnlyWithTheOptionOn()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        CamShakeSimple shake = Ralph().GetComponent<CamShakeSimple>();
        Transform cam = Camera.main.transform;
        Vector3 rest = cam.localPosition;

        // As the bosses and crumbling walls call it on the Player object.
        GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>().DoShake(10f, false);
        EngineLoop.Step(1f / 60f);
        Assert.NotEqual(rest, cam.localPosition);
        Assert.InRange(Vector3.Distance(rest, cam.localPosition), 0f, 0.3f);
        EngineLoop.Run(0.4f);
        Assert.Equal(rest, cam.localPosition);

        // Pausing stops a shake at once.
        shake.DoShake(10f, false);
        EngineLoop.Step(1f / 60f);
        shake.StopShaking();
        Assert.Equal(rest, cam.localPosition);

        // With camShake off in the settings, a call leaves the camera unmoved even in its first
        // frame.
        hub.gameplaySettings.camShake = false;
        shake.DoShake(10f, true);
        EngineLoop.Step(1f / 60f);
        Assert.Equal(rest, cam.localPosition);
    }

    [Fact]
    public void PushEffectFromRalphsPoolTravelsWithHim()
    {
        Hub.NewGame();
        Hub.Boot();
        RalphController ralph = Ralph();
        GameObject pushParticles = ralph.Get<GameObject>("pushParticles");

        // As Ralph's push does: a pooled effect at his position, told to follow him.
        GameObject effect = ObjectPooler.Instance.Spawn(pushParticles, ralph.transform.position, Quaternion.identity);
        TrueFollow follow = effect.GetComponent<TrueFollow>();
        follow.target = ralph.transform;
        follow.offset = new Vector2(0, -0.5f);
        ralph.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 0);
        EngineLoop.Run(1f);
        Assert.Equal(ralph.transform.position.x, effect.transform.position.x, 3);
        Assert.Equal(-0.5f, effect.transform.position.y, 3);
    }

    [Fact]
    public void DebugCameraMovesWithinItsBoundsAndZoomsAndParallaxFollowsIt()
    {
        Hub.NewGame();
        GameObject cam = new GameObject("DebugCamera", typeof(Camera), typeof(CameraController));
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject layer = TestScene.Make("Mountains", typeof(Scroller));
        layer.transform.position = new Vector3(1, 2, 5);
        layer.GetComponent<Scroller>().m_movingCam = cam;
        layer.GetComponent<Scroller>().m_scrollingSpeed = 0.5f;
        layer.SetActive(true);

        // W, D and O are held for 3 s and released for one more frame.
        Input.SetKey(KeyCode.W, true);
        Input.SetKey(KeyCode.D, true);
        Input.SetKey(KeyCode.O, true);
        EngineLoop.Run(3f);
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.D, false);
        Input.SetKey(KeyCode.O, false);
        EngineLoop.Step(1f / 60f);

        // Speed 2 for 3 s: y stops at its bound 4, x reaches about 6.
        Assert.Equal(4f, cam.transform.position.y);
        Assert.Equal(6f, cam.transform.position.x, 1);
        Assert.Equal(-10f, cam.transform.position.z);
        // The size grows from 5 by 15 over the 3 s.
        Assert.Equal(5f + 15f, cam.GetComponent<Camera>().orthographicSize, 1);
        // The layer keeps its start offset (1, 2) plus m_scrollingSpeed 0.5 times the camera's x
        // and y. With the camera at (6, 4), the layer ends near (4, 4) and keeps its own z of 5.
        Assert.Equal(1f + 0.5f * cam.transform.position.x, layer.transform.position.x, 3);
        Assert.Equal(2f + 0.5f * 4f, layer.transform.position.y, 3);
        Assert.Equal(5f, layer.transform.position.z);
    }
}
