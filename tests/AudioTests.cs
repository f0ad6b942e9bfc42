/*
 * Drives music and sound effects through the CarryoverInfo hub and checks the AudioSources that
 * its AudioManager returns by clip name, reading whether each plays and at what volume as
 * simulated time passes. Each test starts with Hub.NewGame, and Hub.Boot is given the names of the
 * clips the test uses. Tracks started through hub.musicPlayer cross-fade, queue, and chain pre
 * clips into mains. The remaining tests build a PlaySound player, a puddle crossed by moving
 * bodies, a door whose sounds an AudioSourceQueue plays in order, and a lava sound placed by
 * SoundFollow and scaled by SpatialSoundManager.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Job 36: music and sound effects. The hub's PlayMusic plays tracks through its AudioManager (every clip
/// here is 2 s long); PlaySound, Puddle, door sounds and spatial sounds play their effects.
/// </summary>
public class AudioTests
{
    /// <summary>
    /// Looks sources up by the same names that were given to Hub.Boot.
    /// </summary>
    private static AudioSource Source(CarryoverInfo hub, string name)
    {
        return hub.audioManager.getSound(name);
    }

    /// <summary>
    /// Timeline with 2 s clips: 1 s after world1_1 starts, its main has faded to about half and its
    /// first layer plays silent. The queued world1_2 has not started at 1.9 s but has by 2.2 s,
    /// once the first main has ended, even though timeScale is 0.
    /// </summary>
    [Fact]
    public void WorldTrackFadesInQueuedTrackFollowsAndABossPreLeadsIntoItsMain()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot("WorldMusic1-1_main", "WorldMusic1-1_1", "WorldMusic1-1_2",
            "WorldMusic1-2_main", "WorldMusic1-2_1", "WorldMusic1-2_2", "BossMusic2_pre", "BossMusic2_main", "BossMusic3_p1_pre", "BossMusic3_p1_main");

        hub.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_1);
        EngineLoop.Run(1f);
        Assert.True(Source(hub, "WorldMusic1-1_main").isPlaying);
        Assert.InRange(Source(hub, "WorldMusic1-1_main").volume, 0.4f, 0.6f);
        Assert.True(Source(hub, "WorldMusic1-1_1").isPlaying);
        Assert.Equal(0f, Source(hub, "WorldMusic1-1_1").volume);

        // Entering level 6 queues the world's second track: it starts once the first has ended, the game paused or not.
        Time.timeScale = 0f;
        hub.musicPlayer.PlayMusicTrackQueue(PlayMusic.MUSIC_TRACK.world1_2);
        EngineLoop.Run(0.9f);
        Assert.False(Source(hub, "WorldMusic1-2_main").isPlaying);
        EngineLoop.Run(0.3f);
        Assert.False(Source(hub, "WorldMusic1-1_main").isPlaying);
        Assert.True(Source(hub, "WorldMusic1-2_main").isPlaying);
        Assert.Equal(PlayMusic.MUSIC_TRACK.world1_2, hub.musicPlayer.currentlyPlaying);
        Assert.Equal(2, hub.musicPlayer.currentlyPlayingTrackNum);
        Time.timeScale = 1f;

        // The boss track fades the world track out over 2 s; its main follows the pre clip at full volume.
        hub.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss2_pre);
        // Halfway through the 2 s fade the world main is still playing below 0.5; by 2.2 s the 2 s
        // pre has ended and its main has taken over at full volume.
        EngineLoop.Run(1f);
        Assert.True(Source(hub, "BossMusic2_pre").isPlaying);
        Assert.True(Source(hub, "WorldMusic1-2_main").isPlaying);
        Assert.InRange(Source(hub, "WorldMusic1-2_main").volume, 0.01f, 0.5f);
        Assert.False(Source(hub, "BossMusic2_main").isPlaying);
        EngineLoop.Run(1.2f);
        Assert.False(Source(hub, "WorldMusic1-2_main").isPlaying);
        Assert.False(Source(hub, "BossMusic2_pre").isPlaying);
        Assert.True(Source(hub, "BossMusic2_main").isPlaying);
        Assert.Equal(1f, Source(hub, "BossMusic2_main").volume);
        Assert.Equal(PlayMusic.MUSIC_TRACK.boss2_main, hub.musicPlayer.currentlyPlaying);

        // The last boss's first pre leads into its main the same way.
        hub.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss3_part1_pre);
        // 2.2 s covers the whole 2 s pre clip, so its main has started by then.
        EngineLoop.Run(2.2f);
        Assert.True(Source(hub, "BossMusic3_p1_main").isPlaying);
    }

    /// <summary>
    /// Switching to the menu 0.5 s into the boss pre fades the menu up from 0 and the pre down,
    /// both near half after 1 s. By 3.5 s the pre's 2 s clip would long have ended, yet its main
    /// never starts.
    /// </summary>
    [Fact]
    public void LeavingABossPreForTheMenuCancelsItsMainAndTheMenuFadesIn()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot("BossMusic2_pre", "BossMusic2_main", "MenuMusic");

        hub.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss2_pre);
        EngineLoop.Run(0.5f);
        hub.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.menu);
        Assert.True(Source(hub, "MenuMusic").isPlaying);
        Assert.Equal(0f, Source(hub, "MenuMusic").volume);
        EngineLoop.Run(1f);
        Assert.InRange(Source(hub, "MenuMusic").volume, 0.4f, 0.6f);
        Assert.InRange(Source(hub, "BossMusic2_pre").volume, 0.4f, 0.6f);
        EngineLoop.Run(2f);
        Assert.False(Source(hub, "BossMusic2_pre").isPlaying);
        Assert.False(Source(hub, "BossMusic2_main").isPlaying);
        Assert.Equal(1f, Source(hub, "MenuMusic").volume);
    }

    [Fact]
    public void PlaySoundAndAPuddleSplashPlayTheirOneShots()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot("Jump", "PuddleSplash");

        // A pitchVariantion of 0.1 lets the jump play at a pitch from 0.9 to 1.1.
        PlaySound player = new GameObject("Sounds").AddComponent<PlaySound>().Set("pitchVariantion", 0.1f);
        player.Play("Jump");
        Assert.True(Source(hub, "Jump").isPlaying);
        Assert.InRange(Source(hub, "Jump").pitch, 0.9f, 1.1f);

        GameObject puddle = new GameObject("Puddle", typeof(Animator), typeof(BoxCollider2D), typeof(Puddle));
        puddle.GetComponent<BoxCollider2D>().isTrigger = true;
        // The rat starts at x -3 moving at 4 units a second, so it crosses the puddle at the
        // origin within 1 s; no splash plays because it is not tagged Player.
        Body("Rat", new Vector3(-3, 0, 0));
        EngineLoop.Run(1f);
        Assert.False(Source(hub, "PuddleSplash").isPlaying);

        // The same crossing by a Player-tagged body plays the splash at a pitch from 0.8 to 1.2
        // and sets the puddle animator's Splash flag.
        Body("Ralph", new Vector3(-3, 0, 0)).tag = "Player";
        EngineLoop.Run(1f);
        Assert.True(Source(hub, "PuddleSplash").isPlaying);
        Assert.InRange(Source(hub, "PuddleSplash").pitch, 0.8f, 1.2f);
        Assert.True(puddle.GetComponent<Animator>().GetBool("Splash"));
    }

    /// <summary>A body moving right at 4 units a second through the origin.</summary>
    private static GameObject Body(string name, Vector3 position)
    {
        GameObject go = new GameObject(name, typeof(Rigidbody2D), typeof(CircleCollider2D));
        go.transform.position = position;
        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.velocity = new Vector2(4, 0);
        return go;
    }

    /// <summary>
    /// The door rises at 2 units a second toward an edge trigger at y 3. With both boxes at their
    /// default 1-unit size, it stops when its top at 2.5 meets the edge's bottom, which puts the
    /// door at y 2. Opening (0.5 s) plays first, Running (5 s) follows, and Running stops when the
    /// door does.
    /// </summary>
    [Fact]
    public void DoorPlaysItsSoundsInTurnAndStopsThemWhenItStops()
    {
        Hub.NewGame();
        GameObject door = TestScene.Make("Door", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MovePlatform));
        door.GetComponent<Rigidbody2D>().gravityScale = 0;
        GameObject sounds = new GameObject("Sounds");
        sounds.transform.SetParent(door.transform);
        AudioSource opening = Clip("Opening", sounds, 0.5f);
        AudioSource running = Clip("Running", sounds, 5f);
        sounds.AddComponent<AudioSourceQueue>();
        MovePlatform platform = door.GetComponent<MovePlatform>().Set("isDoor", true);
        // The door starts held, so no sound may play until wait is cleared.
        platform.wait = true;
        platform.stopAtFirstEdge = true;
        platform.direction = Vector2.up;
        platform.speed = 2;
        GameObject edge = new GameObject("Edge", typeof(BoxCollider2D));
        edge.tag = "edge";
        edge.transform.position = new Vector3(0, 3, 0);
        edge.GetComponent<BoxCollider2D>().isTrigger = true;
        door.SetActive(true);
        EngineLoop.Run(0.2f);
        Assert.False(opening.isPlaying);

        platform.wait = false;
        EngineLoop.Run(0.25f);
        Assert.True(opening.isPlaying);
        Assert.False(running.isPlaying);
        // 0.75 s after the start, the 0.5 s opening clip has ended and the queue has moved on to
        // the running clip.
        EngineLoop.Run(0.5f);
        Assert.False(opening.isPlaying);
        Assert.True(running.isPlaying);

        EngineLoop.Run(1f);
        Assert.True(platform.wait);
        Assert.False(running.isPlaying);
        Assert.InRange(door.transform.position.y, 1.9f, 2.1f);
    }

    /// <summary>
    /// Gives each clip its own child of the Sounds object, in call order, so Opening comes before
    /// Running.
    /// </summary>
    private static AudioSource Clip(string name, GameObject parent, float length)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(name, length);
        return source;
    }

    /// <summary>
    /// The camera at (10, 5) lies past the lava's right end at x 4, so the sound sits at (4, 0) and
    /// fades in from near 0. At sqrt(61) ≈ 7.81 units away it settles at 0.8 × (1 − 7.81/20) ≈
    /// 0.488.
    /// </summary>
    [Fact]
    public void LavaSoundSitsNearestTheListenerFadesInAndFallsOffWithDistance()
    {
        Hub.NewGame();
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(10, 5, -10);
        GameObject sound = TestScene.Make("Sound", typeof(AudioSource), typeof(SpatialSoundManager), typeof(SoundFollow));
        AudioSource source = sound.GetComponent<AudioSource>();
        source.volume = 0.8f;
        source.loop = true;
        source.clip = new AudioClip("Lava", 1f);
        // As LavaEffects sets it: the lava's two ends.
        sound.GetComponent<SoundFollow>().waypoints = new[] { new Vector2(-4, 0), new Vector2(4, 0) };
        sound.SetActive(true);
        source.Play();

        EngineLoop.Run(0.1f);
        Assert.Equal(new Vector3(4, 0, 0), sound.transform.position);
        Assert.InRange(source.volume, 0f, 0.1f);
        EngineLoop.Run(1.5f);
        // 1 - distance / 20 of the start volume, the listener being sqrt(61) away.
        Assert.InRange(source.volume, 0.8f * (1 - 7.81f / 20) - 0.01f, 0.8f * (1 - 7.81f / 20) + 0.01f);

        // With the camera at x -1, between the waypoints, the sound moves straight below it. The
        // volume returns to the full 0.8 even though the camera is 10 units off in z, so only x
        // and y count toward the distance.
        cam.transform.position = new Vector3(-1, 0, -10);
        EngineLoop.Run(0.1f);
        Assert.Equal(new Vector3(-1, 0, 0), sound.transform.position);
        Assert.Equal(0.8f, source.volume, 3);

        // Fading to 0 over 0.5 s with true as the third argument leaves the source no longer
        // playing once the fade ends.
        sound.GetComponent<SpatialSoundManager>().FadeToVolume(0, 0.5f, true);
        EngineLoop.Run(0.6f);
        Assert.False(source.isPlaying);
    }
}
