using System;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds a level the way its scene holds Ralph: the hub with its ContextHints, the level's ObjectPooler
/// (woken before Ralph), and Ralph with the prefabs his scripts spawn. Layers: 8 solid, 9 player, 10 critters.
/// </summary>
public static class RalphScene
{
    public const int Solid = 8;
    public const int Player = 9;
    public const int Critters = 10;

    /// <summary>The hub of a run at the given level, with the powers Ralph starts the level with.</summary>
    public static CarryoverInfo Boot(int level, bool push = true, bool magnet = false, bool teleport = false)
    {
        CarryoverInfo hub = Hub.Boot("Jump", "HitGround", "Powerup", "CrystalForm", "EletricShot", "TeleportShot", "Die", "Checkpoint");
        hub.contextHints = hub.gameObject.AddComponent<ContextHints>();
        hub.currentLevel = level;
        hub.hasPushPower = push;
        hub.hasMagnetPower = magnet;
        hub.hasTeleportPower = teleport;
        Cursor.visible = true;
        return hub;
    }

    /// <summary>Loads the scene; its objects are what build makes, after the level's ObjectPooler.</summary>
    public static void Load(string scene, Action build)
    {
        SceneManager.RegisterBuilder(scene, () =>
        {
            new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
            new GameObject("FadeDeath").AddComponent<Image>().enabled = false;
            build();
        });
        SceneManager.LoadScene(scene);
        EngineLoop.Step(1f / 60f);
    }

    public static RalphController Ralph(Vector2 position, string name = "Ralph")
    {
        GameObject ralph = TestScene.Make(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Gravity), typeof(TrailRenderer),
            typeof(RalphController), typeof(RalphLightning), typeof(PlayerDie), typeof(CamShakeSimple));
        ralph.tag = "Player";
        ralph.layer = Player;
        ralph.transform.position = position;
        ralph.GetComponent<Rigidbody2D>().gravityScale = 0f;
        ralph.GetComponent<Gravity>().force = 16f;
        SpriteRenderer body = Child(ralph, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        body.sprite = new Sprite("Ralph");
        GameObject face = Child(ralph, "FaceAnimation", typeof(Animator), typeof(SpriteRenderer));
        GameObject pieces = Child(ralph, "RalphPieces");
        Child(pieces, "Piece", typeof(Rigidbody2D));
        pieces.SetActive(false);

        GameObject cameraGroup = Prefab("CameraGroup", typeof(SmoothFollow2D));
        Child(cameraGroup, "Main Camera", typeof(Camera)).tag = "MainCamera";
        cameraGroup.transform.localPosition = new Vector3(0f, 0f, -10f);

        RalphController controller = ralph.GetComponent<RalphController>();
        controller.cameraGroup = cameraGroup;
        controller.Set("pushParticles", Prefab("PushParticles", typeof(ParticleSystem), typeof(TrueFollow)))
            .Set("jumpEffect", Prefab("JumpEffect", typeof(TrueFollow)))
            .Set("dustParticles", Prefab("DustParticles", typeof(ParticleSystem)))
            .Set("GroundCrumbleParticles", Prefab("GroundCrumble", typeof(ParticleSystem), typeof(SpatialSoundManager)))
            .Set("ZParticles", Prefab("ZParticles", typeof(ParticleSystem)))
            .Set("controllerCursor", Prefab("ControllerCursor", typeof(SpriteRenderer), typeof(ControllerCursor)))
            .Set("mouseClamper", Prefab("MouseCursor", typeof(MouseCursor)))
            .Set("aimArrow", Prefab("AimArrow", typeof(SpriteRenderer)))
            .Set("solidLayer", (LayerMask)(1 << Solid))
            .Set("critterLayer", (LayerMask)(1 << Critters));

        ralph.GetComponent<RalphLightning>().Set("lightningBoltPrefab", Bolt("LightningBolt")).Set("teleportBoltPrefab", Bolt("TeleportBolt"))
            .Set("lightningOutburstAnimation", Prefab("LightningOutburst")).Set("lightningImpactAnimation", Prefab("LightningImpact"))
            .Set("teleportStartAnimation", Prefab("TeleportStart")).Set("teleportEndAnimation", Prefab("TeleportEnd"))
            .Set("solidLayer", (LayerMask)(1 << Solid)).Set("teleportSprite", new Sprite("Teleporting"));

        ralph.GetComponent<PlayerDie>().Set("componentsToDeactivate", new MonoBehaviour[] { controller, ralph.GetComponent<Gravity>() })
            .Set("rendererToDeactivate", body).Set("faceAnimeToDeactivate", face.GetComponent<SpriteRenderer>())
            .Set("WaterSplash", Prefab("WaterSplash"));
        ralph.SetActive(true);
        return controller;
    }

    /// <summary>A box collider in the scene (solid ground by default), awake at once.</summary>
    public static GameObject Block(string name, Vector2 center, Vector2 size, string tag = "Untagged", bool trigger = false, int layer = Solid)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.layer = layer;
        go.transform.position = center;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>An asset outside the scene, cloned by Instantiate; its components wake in the clones only.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = TestScene.Make(name, components);
        EngineLoop.MakePrefab(go);
        go.SetActive(true);
        return go;
    }

    /// <summary>A child at the parent's origin; it wakes with the parent (at once if the parent is awake).</summary>
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = TestScene.Make(name, components);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(true);
        return child;
    }

    /// <summary>Points the mouse at a world point through the main camera, as the player would.</summary>
    public static void AimAt(Vector2 world)
    {
        Camera cam = Camera.main;
        float halfHeight = cam.orthographicSize;
        float halfWidth = halfHeight * Screen.width / Screen.height;
        Vector3 c = cam.transform.position;
        Input.SetMousePosition(new Vector3((((world.x - c.x) / halfWidth) + 1f) / 2f * Screen.width,
            (((world.y - c.y) / halfHeight) + 1f) / 2f * Screen.height, 0f));
    }

    /// <summary>Aims, presses a mouse button for one frame and releases it.</summary>
    public static void Click(int button, Vector2 world)
    {
        AimAt(world);
        Input.SetMouseButton(button, true);
        EngineLoop.Step(1f / 60f);
        Input.SetMouseButton(button, false);
        EngineLoop.Step(1f / 60f);
    }

    /// <summary>Steps frames until the condition holds (at most the given seconds); true if it did.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60f; i++)
        {
            if (condition())
            {
                return true;
            }
            EngineLoop.Step(1f / 60f);
        }
        return condition();
    }

    private static GameObject Bolt(string name)
    {
        GameObject bolt = Prefab(name, typeof(LightningBoltScript));
        LightningBoltScript script = bolt.GetComponent<LightningBoltScript>();
        script.StartObject = Child(bolt, "LightningStart");
        script.EndObject = Child(bolt, "LightningEnd");
        return bolt;
    }
}
