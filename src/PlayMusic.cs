/*
 * Plays background music by name through a sibling AudioManager, mapping MUSIC_TRACK values to
 * clip names and fading the old track out before starting the new one. PlayMusicTrack stops
 * whatever currentlyPlaying names and then starts the requested track; boss pre-phase tracks queue
 * their main track through PlayMusicTrackQueue. Update watches the one AudioSource flagged by
 * startedPlaying. Once that source has stopped, Update plays the queued track or picks a world
 * track at random based on the current level. World tracks are three layers started together: a
 * main loop and two extras that begin silent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class PlayMusic : MonoBehaviour
{
    //WORLD MUSIC - random
    //								main, add1, add2
    //world1-1 - world1_level1
    //world1-2 - world1_level2
    //world2-1 - world2_level1
    //world2-2 - world2_level2			
    //BOSS MUSIC - no random
    //boss1_pre - boss1_main - boss1_final - boss1_final_boom
    //boss2_pre - boss2_main - boss2_evolved - boss2_end
    //boss3_part1_pre - boss3_part1_main - boss3_part1_end
    //boss3_part2_pre - boss3_part2_main - boss3_part2_end
    //boss3_part3_pre - boss3_part3_main - boss3_part3_end
    //MENU MUSIC
    //menu
    
    public enum MUSIC_TRACK
    {
        /// <summary>
        /// Numeric values matter here. world1_1 through world3_2 are 1 to 6, and PlayMusicTrack
        /// derives world and track numbers from them, so world entries must keep this order
        /// directly after none.
        /// </summary>
        none,
        world1_1,
        world1_2,
        world2_1,
        world2_2,
        world3_1,
        world3_2,

        //Boss 1
        boss1_pre,
        boss1_main,
        boss1_final, 
        boss1_final_boom,

        //Boss 2
        boss2_pre,
        boss2_main,
        boss2_evolved,
        boss2_end,

        //Boss 3
        boss3_part1_pre,
        boss3_part1_main,
        boss3_part1_end,
        boss3_part2_pre,
        boss3_part2_main,
        boss3_part2_end,
        boss3_part3_pre,
        boss3_part3_main,
        boss3_part3_end,

        menu
    }

    /// <summary>
    /// Set on every request in PlayMusicTrack, including none, and read by the next request to
    /// decide what to fade out.
    /// </summary>
    [HideInInspector]
    public MUSIC_TRACK currentlyPlaying;
    [HideInInspector]
    public int currentlyPlayingWorldNum;
    [HideInInspector]
    public int currentlyPlayingTrackNum;

    /// <summary>
    /// Track that Update starts when the watched audio ends; none means Update picks a world track
    /// instead.
    /// </summary>
    MUSIC_TRACK nextToPlay = MUSIC_TRACK.none;

    private string currentlyPlayingString;
    /// <summary>
    /// AudioSource that Update polls; it is only set for world main layers and boss pre tracks.
    /// </summary>
    private AudioSource audioToCheckForPlaying;
    /// <summary>
    /// Gate for Update. It becomes true after a watched track starts and false after a default-case
    /// track starts, which halts queued and random world playback until another watched track
    /// starts.
    /// </summary>
    private bool startedPlaying;

    private AudioManager audioManager;



    private Dictionary<MUSIC_TRACK, string> trackStrings;
    int retryCounter = 0;

    /// <summary>
    /// Counts consecutive frames the watched source has been silent; Update acts only from the
    /// second such frame.
    /// </summary>
    int finishedCount;

    /// <summary>
    /// Fade options for the queued track, handed to PlayMusicTrack by Update and reset to true
    /// afterwards.
    /// </summary>
    bool queuedFadeInNew;
    bool queuedFadeOutOld;

    private void Start()
    {
        Setup();
    }

    /// <summary>
    /// Can run twice: from Start, and from PlayMusicTrack when that is called before Start. The
    /// dictionary is rebuilt each time, so the Add calls never meet existing keys. Only menu and
    /// boss tracks are mapped; world tracks build their names from numbers and none has no entry,
    /// so trackStrings must not be indexed with those.
    /// </summary>
    private void Setup()
    {
        audioManager = GetComponent<AudioManager>();
        trackStrings = new Dictionary<MUSIC_TRACK, string>();

        // Both default to true, so a queued track fades unless a caller says otherwise.
        queuedFadeOutOld = true;
        queuedFadeInNew = true;

        trackStrings.Add(MUSIC_TRACK.menu, "MenuMusic");
        trackStrings.Add(MUSIC_TRACK.boss1_pre, "BossMusic1_pre");
        trackStrings.Add(MUSIC_TRACK.boss1_final_boom, "BossMusic1_boom");
        trackStrings.Add(MUSIC_TRACK.boss1_main, "BossMusic1_main");
        trackStrings.Add(MUSIC_TRACK.boss1_final, "BossMusic1_final");
        trackStrings.Add(MUSIC_TRACK.boss2_pre, "BossMusic2_pre");
        trackStrings.Add(MUSIC_TRACK.boss2_main, "BossMusic2_main");
        trackStrings.Add(MUSIC_TRACK.boss2_evolved, "BossMusic2_evolved");
        trackStrings.Add(MUSIC_TRACK.boss2_end, "BossMusic2_end");
        trackStrings.Add(MUSIC_TRACK.boss3_part1_pre, "BossMusic3_p1_pre");
        trackStrings.Add(MUSIC_TRACK.boss3_part1_main, "BossMusic3_p1_main");
        trackStrings.Add(MUSIC_TRACK.boss3_part1_end, "BossMusic3_p1_end");
        trackStrings.Add(MUSIC_TRACK.boss3_part2_pre, "BossMusic3_p2_pre");
        trackStrings.Add(MUSIC_TRACK.boss3_part2_main, "BossMusic3_p2_main");
        trackStrings.Add(MUSIC_TRACK.boss3_part2_end, "BossMusic3_p2_end");
        trackStrings.Add(MUSIC_TRACK.boss3_part3_pre, "BossMusic3_p3_pre");
        trackStrings.Add(MUSIC_TRACK.boss3_part3_main, "BossMusic3_p3_main");
        trackStrings.Add(MUSIC_TRACK.boss3_part3_end, "BossMusic3_p3_end");
    }

    /// <summary>
    /// These four pre tracks queue their main track when they start. PlayMusicTrack keeps a pending
    /// queue entry alive only when one of them is requested again while it is already current.
    /// </summary>
    bool IsQueueTrack(MUSIC_TRACK music)
    {
        return (music == MUSIC_TRACK.boss2_pre || music == MUSIC_TRACK.boss3_part1_pre || music == MUSIC_TRACK.boss3_part2_pre || music == MUSIC_TRACK.boss3_part3_pre);
    }

    public void PlayMusicTrackQueue(MUSIC_TRACK music) { PlayMusicTrackQueue(music, true, true); }
    /// <summary>
    /// Only records the request; nothing plays until Update sees the watched source stop. A second
    /// call before then replaces the first.
    /// </summary>
    public void PlayMusicTrackQueue(MUSIC_TRACK music, bool fadeOutOld, bool fadeInNew)
    {
        nextToPlay = music;
        queuedFadeOutOld = fadeOutOld;
        queuedFadeInNew = fadeInNew;
    }

    public void PlayMusicTrack(MUSIC_TRACK music) { PlayMusicTrack(music, true, true); }
    public void PlayMusicTrack(MUSIC_TRACK music, bool fadeOutOld, bool fadeInNew)
    {
        //Sori for this big ass section, just making sure it works right
        //We run into problems where our startup audio manager isn't ready yet, so we initiate a new audio manager
        //And if we are trying to play a track that is one of the "Queuedtracks", we can only do that once
        //Otherwise it wouldn't be a queued track lol
        Debug.Log("Starting: " + music + ", currently playing: " + currentlyPlaying);
        if (audioManager == null)
            Setup();
        // Any new request drops a pending queued track, except a repeat request for the queue
        // track that is already current. For example, boss2_pre requested while boss2_pre is
        // current keeps boss2_main queued. This runs before the boss3 early return below, so
        // asking for a pre track while its main is current leaves the main playing with nothing
        // queued.
        if(music != currentlyPlaying || !IsQueueTrack(music))
            nextToPlay = MUSIC_TRACK.none;

        //Stop whatever we are playing now
        //World music is a three track loop, need to stop that differently
        if (currentlyPlaying == MUSIC_TRACK.world1_1 || currentlyPlaying == MUSIC_TRACK.world1_2 || currentlyPlaying == MUSIC_TRACK.world2_1
                                                     || currentlyPlaying == MUSIC_TRACK.world2_2 || currentlyPlaying == MUSIC_TRACK.world3_1
                                                     || currentlyPlaying == MUSIC_TRACK.world3_2)
        {
            // Fades out the main and both extra layers of every world track whose main is still
            // playing, not just the one in currentlyPlaying, each over 2 seconds.
            for (int i = 1; i <= 3; i++)
            {
                if (audioManager.IsPlaying("WorldMusic" + i + "-1_main"))
                {
                    audioManager.FadeToVolume("WorldMusic" + i + "-1_main", 0, 2, true);
                    for (int j = 1; j <= 2; j++)
                        audioManager.FadeToVolume("WorldMusic" + i + "-1_" + j, 0, 2, true);
                }
                if (audioManager.IsPlaying("WorldMusic" + i + "-2_main"))
                {
                    audioManager.FadeToVolume("WorldMusic" + i + "-2_main", 0, 2, true);
                    for (int j = 1; j <= 2; j++)
                        audioManager.FadeToVolume("WorldMusic" + i + "-2_" + j, 0, 2, true);
                }
            }
        }
        else if (currentlyPlaying != PlayMusic.MUSIC_TRACK.none)
        {
            //Small fix here for leaving boss3 part1 and 2 in the middle of pre-phase,
            //We don't want main to actually play
            if ((currentlyPlaying == PlayMusic.MUSIC_TRACK.boss3_part1_main && music == PlayMusic.MUSIC_TRACK.boss3_part1_pre) ||
                (currentlyPlaying == PlayMusic.MUSIC_TRACK.boss3_part2_main && music == PlayMusic.MUSIC_TRACK.boss3_part2_pre) ||
                (currentlyPlaying == PlayMusic.MUSIC_TRACK.boss3_part3_main && music == PlayMusic.MUSIC_TRACK.boss3_part3_pre))
                return;

            // While boss1_final is audible, the current track fades over a fixed 0.5 seconds,
            // ignoring fadeOutOld and even when music equals the current track. Otherwise a repeat
            // request for the current track leaves it running.
            if (audioManager.IsPlaying(trackStrings[MUSIC_TRACK.boss1_final]))
                audioManager.FadeToVolume(trackStrings[currentlyPlaying], 0, 0.5f, true);
            else if (audioManager.IsPlaying(trackStrings[currentlyPlaying]) && music != currentlyPlaying)
                audioManager.FadeToVolume(trackStrings[currentlyPlaying], 0, fadeOutOld ? 2 : 0, true);
        }


        // Updated before the switch, so later requests treat this track as current even when it
        // turns out to be playing already.
        currentlyPlaying = music;

        switch (music)
        {
            case MUSIC_TRACK.world1_1:
            case MUSIC_TRACK.world1_2:
            case MUSIC_TRACK.world2_1:
            case MUSIC_TRACK.world2_2:
            case MUSIC_TRACK.world3_1:
            case MUSIC_TRACK.world3_2:
                // Derives world and track from the enum value. For example, world2_2 is 4, giving
                // world ceil(4/2) = 2 and track 2, so the name is WorldMusic2-2_main. world3_1 is
                // 5, giving world ceil(2.5) = 3 and track 1.
                float pos = (int)music;

                currentlyPlayingWorldNum = (int)Mathf.Ceil(pos / 2f);
                currentlyPlayingTrackNum = pos % 2 == 0f ? 2 : 1;

                // If that main layer is already playing, the running layers are kept instead of
                // restarted.
                if (!audioManager.IsPlaying("WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_main"))
                {

                    audioManager.PlayToStop("WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_main");
                    currentlyPlayingString = "WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_main";
                    // Only the main layer is watched, so Update reacts when it ends.
                    audioToCheckForPlaying = audioManager.getSound(currentlyPlayingString);
                    startedPlaying = true;

                    // Starts at volume 0 and rises to full over 2 seconds.
                    audioManager.SetVolume("WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_main", 0);
                    audioManager.FadeToVolume("WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_main", 1, 2);

                    // The two extra layers start in step with the main at volume 0 and are faded
                    // to 0, so they stay silent.
                    for (int i = 1; i <= 2; i++)
                    {
                        audioManager.PlayToStop("WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_" + i);
                        audioManager.SetVolume("WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_" + i, 0);
                        audioManager.FadeToVolume("WorldMusic" + currentlyPlayingWorldNum + "-" + currentlyPlayingTrackNum + "_" + i, 0, 2);
                    }
                }
                else
                    Debug.Log("Audiomanager is playing world " + currentlyPlayingWorldNum);

                break;
            // Plays with no fade and without touching the watched source, so Update keeps
            // following whatever it watched before.
            case MUSIC_TRACK.boss1_final_boom:
                currentlyPlayingWorldNum = 0;
                if (!audioManager.IsPlaying(trackStrings[music]))
                    audioManager.PlayToStop(trackStrings[music]);
                break;
            // Watched so that, when it ends, Update starts boss2_main without fading the pre track
            // out or the main in. If the pre track is already playing, nothing is started or
            // queued again.
            case MUSIC_TRACK.boss2_pre:
                currentlyPlayingWorldNum = 0;
                if (!audioManager.IsPlaying(trackStrings[music]))
                {
                    audioManager.PlayToStop(trackStrings[music]);
                    currentlyPlayingString = trackStrings[music];
                    audioToCheckForPlaying = audioManager.getSound(currentlyPlayingString);
                    startedPlaying = true;

                    PlayMusicTrackQueue(MUSIC_TRACK.boss2_main, false, false);
                }
                break;
            case MUSIC_TRACK.boss2_end:
                currentlyPlayingWorldNum = 0;
                if (!audioManager.IsPlaying(trackStrings[music]))
                    audioManager.PlayToStop(trackStrings[music]);
                break;
            // Starts only when neither the pre nor the main of part 1 is playing, so a repeat
            // request during either phase doesn't restart the sequence; parts 2 and 3 below follow
            // the same steps.
            case MUSIC_TRACK.boss3_part1_pre:
                currentlyPlayingWorldNum = 0;
                if (!audioManager.IsPlaying(trackStrings[MUSIC_TRACK.boss3_part1_main]) && !audioManager.IsPlaying(trackStrings[MUSIC_TRACK.boss3_part1_pre]))
                {
                    audioManager.PlayToStop(trackStrings[music]);
                    currentlyPlayingString = trackStrings[music];
                    audioToCheckForPlaying = audioManager.getSound(currentlyPlayingString);
                    startedPlaying = true;

                    PlayMusicTrackQueue(MUSIC_TRACK.boss3_part1_main, false, false);
                }
                break;
            case MUSIC_TRACK.boss3_part2_pre:
                currentlyPlayingWorldNum = 0;
                if (!audioManager.IsPlaying(trackStrings[MUSIC_TRACK.boss3_part2_main]) && !audioManager.IsPlaying(trackStrings[MUSIC_TRACK.boss3_part2_pre]))
                {
                    audioManager.PlayToStop(trackStrings[music]);
                    currentlyPlayingString = trackStrings[music];
                    audioToCheckForPlaying = audioManager.getSound(currentlyPlayingString);
                    startedPlaying = true;

                    PlayMusicTrackQueue(MUSIC_TRACK.boss3_part2_main, false, false);
                }
                break;
            case MUSIC_TRACK.boss3_part3_pre:
                currentlyPlayingWorldNum = 0;
                if (!audioManager.IsPlaying(trackStrings[MUSIC_TRACK.boss3_part3_main]) && !audioManager.IsPlaying(trackStrings[MUSIC_TRACK.boss3_part3_pre]))
                {
                    audioManager.PlayToStop(trackStrings[music]);
                    currentlyPlayingString = trackStrings[music];
                    audioToCheckForPlaying = audioManager.getSound(currentlyPlayingString);
                    startedPlaying = true;

                    PlayMusicTrackQueue(MUSIC_TRACK.boss3_part3_main, false, false);
                }
                break;
            // The old track was already faded above; nothing new starts and the watched source is
            // left as it was.
            case MUSIC_TRACK.none:
                currentlyPlayingWorldNum = 0;
                break;
            // Menu and the remaining boss tracks fade in over 2 seconds, or jump to full volume at
            // once when fadeInNew is false. startedPlaying is cleared, so Update stops queueing or
            // picking world music after these tracks.
            default:
                currentlyPlayingWorldNum = 0;
                if (!audioManager.IsPlaying(trackStrings[music]))
                {
                    audioManager.PlayToStop(trackStrings[music]);

                    audioManager.SetVolume(trackStrings[music], 0);
                    audioManager.FadeToVolume(trackStrings[music], 1, fadeInNew ? 2 : 0);

                    startedPlaying = false;
                }
                else if (CarryoverInfo.Instance.devFeatures)
                    Debug.Log("Audiomanager is playing: " + music);
                break;
        }
    }

    void Update()
    {
        if (!startedPlaying)
            return;

        // The source must be silent on two frames in a row, that is finishedCount above 1; any
        // frame on which it plays resets the count.
        if (!audioToCheckForPlaying.isPlaying)
        {
            finishedCount++;

            if (finishedCount > 1)
            {
                int currentLevel = CarryoverInfo.Instance.currentLevel;

                if (nextToPlay != MUSIC_TRACK.none)
                {
                    // On level 11 a queued track waits: nothing plays, and the check repeats every
                    // frame while the source stays silent.
                    if(currentLevel!=11)
                    {
                        // nextToPlay is cleared after this call, so any entry the played track
                        // queues for itself is dropped.
                        PlayMusicTrack(nextToPlay, queuedFadeOutOld, queuedFadeInNew);
                        nextToPlay = MUSIC_TRACK.none;

                        queuedFadeOutOld = true;
                        queuedFadeInNew = true;
                    }
                }
                else
                {
                    // With nothing queued, a world track is picked by level band, and each band
                    // plays its less likely track with probability 0.35. Levels up to 5 favour
                    // world1_1, 6 to 10 world1_2, 12 to 16 world2_2, 17 to 21 world2_1, 23 to 27
                    // world3_2, and 28 to 32 world3_1. Levels 11, 22 and above 32 start nothing.
                    // For example, level 14 with random 0.2 plays world2_1. The call goes through
                    // CarryoverInfo.Instance.musicPlayer rather than directly to this component.
                    float random = UnityEngine.Random.value;

                    if (currentLevel <= 5)
                    {
                        if (random < 0.35f)
                            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world1_2);
                        else
                            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world1_1);

                    }
                    else if (currentLevel <= 10)
                    {
                        if (random < 0.35f)
                            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world1_1);
                        else
                            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world1_2);
                    }
                    else if (currentLevel != 11)
                    {
                        if (currentLevel <= 16)
                        {
                            if (random < 0.35f)
                                CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world2_1);
                            else
                                CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world2_2);
                        }
                        else if (currentLevel <= 21)
                        {
                            if (random < 0.35f)
                                CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world2_2);
                            else
                                CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world2_1);
                        }
                        else if(currentLevel!=22)
                        {
                            if (currentLevel <= 27)
                            {
                                if (random < 0.35f)
                                    CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world3_1);
                                else
                                    CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world3_2);
                            }
                            else if (currentLevel <= 32)
                            {
                                if (random < 0.35f)
                                    CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world3_2);
                                else
                                    CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(MUSIC_TRACK.world3_1);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Any frame on which the source plays resets the silent-frame count.
            finishedCount = 0;
        }
    }

    /// <summary>
    /// Waits 2 scaled seconds, then requests the track again with both fades on.
    /// </summary>
    IEnumerator IE_TryAgain(MUSIC_TRACK music)
    {
        yield return new WaitForSeconds(2);
        PlayMusicTrack(music);
    }
}
