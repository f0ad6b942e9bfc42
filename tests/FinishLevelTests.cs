/*
 * Checks what touching a level's NextLevel trigger does. It records time, deaths, completion and
 * any secret in levelDataList, advances the level counters and saves, and after a pause loads the
 * next level or LevelSelect. LevelScene provides the shared setup: Play boots a new game into a
 * level with a fresh running level timer, Ralph builds the player with the objects PlayerDie and
 * NextLevelScript look up, and Finish places the trigger.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FinishLevelTests
{
    [Fact]
    public void TouchingTheFinishRecordsTheLevelUnlocksAndLoadsTheNextWithItsTitle()
    {
        CarryoverInfo hub = LevelScene.Play(10);
        // deathsLevel 2 is copied into the level's record and is 0 again in the next level.
        hub.deathsLevel = 2;
        GameObject ralph = LevelScene.Ralph(new Vector3(-10f, 0f, 0f));
        LevelScene.Finish(new Vector3(10f, 0f, 0f));
        // The secret at the origin lies between Ralph at x = -10 and the finish at x = 10.
        GameObject secret = new GameObject("Secret", typeof(SecretCollision));
        secret.AddComponent<BoxCollider2D>().isTrigger = true;
        CheckSecretFound sign = new GameObject("SecretSign").AddComponent<CheckSecretFound>();
        sign.skiltet = sign.gameObject.AddComponent<Image>();
        sign.skiltet.enabled = false;
        EngineLoop.Run(2f);
        // The sign stays off while Ralph has not touched the secret.
        Assert.False(sign.skiltet.enabled);

        ralph.transform.position = Vector3.zero;
        EngineLoop.Step(1f / 60f);
        // One frame at the origin finds the secret and turns the sign on.
        Assert.True(sign.skiltet.enabled);
        ralph.transform.position = new Vector3(10f, 0f, 0f);
        EngineLoop.Run(0.1f);
        LevelData level = hub.levelDataList[10];
        // About 2 s: the two-second run plus the frame at the secret.
        Assert.InRange(level.bestTime, 1.9f, 2.2f);
        Assert.Equal(2, level.deaths);
        Assert.True(level.completed);
        Assert.Equal(11, hub.currentLevel);
        Assert.Equal(11, hub.furthestLevel);
        bool wasEmpty;
        // Read back from storage to show the finish saved furthestLevel 11 and the secret.
        SaveData saved = SaveManager.LoadGameData(out wasEmpty);
        Assert.Equal(11, saved.furthestLevel);
        Assert.True(saved.levelDataList[10].foundSecret);
        Assert.Equal(1, hub.GetTotalSecretsFound());
        // Still Level10 right after the touch; the next scene loads about 2 s later.
        Assert.Equal("Level10", SceneManager.GetActiveScene().name);

        EngineLoop.Run(2f);
        Assert.Equal("Level11", SceneManager.GetActiveScene().name);
        Assert.True(hub.timerManager.levelTimer.initiated);
        // The new level timer is running and has counted under 1.2 s of those 2 s.
        Assert.InRange(hub.timerManager.levelTimer.time, 0.5f, 1.2f);
        Assert.Equal(0, hub.deathsLevel);
        Assert.Equal("Level 1-B", hub.levelTextRef.theText.text);
        Assert.Equal("CARnage", hub.levelTextRef.levelNameText.text);
        Assert.True(hub.levelTextRef.theText.enabled);
    }

    [Fact]
    public void OnlyALevelFinishedWithinThirtySecondsEarnsTheQuickFinish()
    {
        CarryoverInfo hub = LevelScene.Play(10, true);
        bool unlocked;
        for (int level = 10; level <= 11; level++)
        {
            GameObject ralph = LevelScene.Ralph(new Vector3(-10f, 0f, 0f));
            LevelScene.Finish(new Vector3(10f, 0f, 0f));
            EngineLoop.Step(1f / 60f);
            // The timer is overwritten after one frame: 31 s for level 10 and 29 s for level 11,
            // one on each side of thirty.
            hub.timerManager.levelTimer.time = level == 10 ? 31f : 29f;
            ralph.transform.position = new Vector3(10f, 0f, 0f);
            EngineLoop.Run(2.2f);
            Assert.Equal("Level" + (level + 1), SceneManager.GetActiveScene().name);
            SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_26", out unlocked);
            // Unlocked only after the 29-second finish.
            Assert.Equal(level == 11, unlocked);
        }
    }

    [Fact]
    public void ReplayFromLevelSelectKeepsTheBetterTimeAndGoesBackToTheSelect()
    {
        CarryoverInfo hub = LevelScene.Play(5);
        hub.furthestLevel = 12;
        // From level select, the 2 s run is worse than the stored 1 s, so 1 s is kept;
        // currentLevel goes to 6 while furthestLevel stays 12.
        hub.fromSceneSelect = true;
        hub.levelDataList[5].bestTime = 1f;
        GameObject ralph = LevelScene.Ralph(new Vector3(-10f, 0f, 0f));
        LevelScene.Finish(Vector3.zero);
        EngineLoop.Run(2f);

        ralph.transform.position = Vector3.zero;
        EngineLoop.Run(2f);
        Assert.Equal(1f, hub.levelDataList[5].bestTime);
        Assert.True(hub.levelDataList[5].completed);
        Assert.Equal(6, hub.currentLevel);
        Assert.Equal(12, hub.furthestLevel);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        // The level title text is empty in LevelSelect.
        Assert.Equal("", hub.levelTextRef.theText.text);
    }

    [Fact]
    public void BonusLevelNeedsEnoughSecretsToGoOn()
    {
        CarryoverInfo hub = LevelScene.Play(34);
        // Two found secrets are too few for bonus level 34: it is marked completed, but
        // currentLevel stays 34 and LevelSelect loads.
        hub.levelDataList[1].foundSecret = true;
        hub.levelDataList[2].foundSecret = true;
        LevelScene.Ralph(Vector3.zero);
        LevelScene.Finish(Vector3.zero);
        EngineLoop.Run(1.5f);

        Assert.True(hub.levelDataList[34].completed);
        Assert.Equal(34, hub.currentLevel);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
    }
}

/// <summary>
/// What a level scene holds for the finish, pause and timer handlers: the booted game in a level, Ralph and the
/// finish trigger. Ralph's controller stays off (its Update needs a whole level): it only wakes to make his camera
/// rig, and gets the face animator its Start would find, which his death face plays on.
/// </summary>
internal static class LevelScene
{
    /// <summary>A new game in the given level, its level timer running.</summary>
    public static CarryoverInfo Play(int level, bool steam = false)
    {
        Hub.NewGame();
        // Decides whether the Steam client counts as running at boot.
        SteamStandIn.ClientRunning = steam;
        CarryoverInfo hub = Hub.Boot();
        hub.currentLevel = level;
        hub.furthestLevel = level;
        SceneManager.LoadScene("Level" + level);
        EngineLoop.Step(1f / 60f);
        // Reset and started after the load's frame, so the timer counts from the level's start.
        hub.timerManager.levelTimer.Reset();
        hub.timerManager.levelTimer.initiated = true;
        return hub;
    }

    /// <summary>Ralph as PlayerDie and NextLevelScript use him, with the pooler, the death fade and the prefabs he needs.</summary>
    public static GameObject Ralph(Vector3 at)
    {
        // Each call adds its own pooler and FadeDeath image; the quick-finish test calls this once
        // per level.
        new GameObject("Pooler").AddComponent<ObjectPooler>();
        // One empty prefab serves as every particle effect.
        GameObject effect = EngineLoop.MakePrefab(new GameObject("Effect"));
        GameObject rig = EngineLoop.MakePrefab(new GameObject("CameraGroup"));
        rig.AddComponent<SmoothFollow2D>();
        Child(rig, "Camera").AddComponent<Camera>();
        new GameObject("FadeDeath").AddComponent<Image>();

        GameObject ralph = TestScene.Make("Ralph", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(TrailRenderer),
            typeof(CamShakeSimple), typeof(RalphController), typeof(PlayerDie));
        ralph.tag = "Player";
        ralph.transform.position = at;
        ralph.GetComponent<Rigidbody2D>().gravityScale = 0f;
        RalphController controller = ralph.GetComponent<RalphController>();
        // Disabled before activation so its Update never runs; it still gets a camera rig and a
        // face animator.
        controller.enabled = false;
        controller.cameraGroup = rig;
        controller.Set("pushParticles", effect).Set("jumpEffect", effect).Set("dustParticles", effect)
            .Set("GroundCrumbleParticles", effect).Set("faceAnimator", Child(ralph, "Face").AddComponent<Animator>());
        // The body sprite and the face sprite are what PlayerDie hides on death.
        ralph.GetComponent<PlayerDie>().Set("rendererToDeactivate", Child(ralph, "Sprite").AddComponent<SpriteRenderer>())
            .Set("faceAnimeToDeactivate", ralph.transform.Find("Face").gameObject.AddComponent<SpriteRenderer>());
        // The pieces child starts inactive.
        Child(ralph, "RalphPieces").SetActive(false);
        ralph.SetActive(true);
        return ralph;
    }

    public static NextLevelScript Finish(Vector3 at)
    {
        GameObject finish = new GameObject("NextLevel");
        finish.transform.position = at;
        // A trigger, so Ralph passes into it.
        finish.AddComponent<BoxCollider2D>().isTrigger = true;
        return finish.AddComponent<NextLevelScript>();
    }

    /// <summary>
    /// Returns a new named object under parent; the Face child is later found by this name.
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
