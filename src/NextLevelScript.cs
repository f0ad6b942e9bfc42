/*
 * When the player enters this trigger, finishes the current level: it posts the level time to a
 * Steam leaderboard, then runs a coroutine that stores best time, deaths and completion in
 * CarryoverInfo's level data, unlocks achievements, picks the next scene and loads it in the
 * background. All state lives in the shared CarryoverInfo singleton. currentLevel is advanced
 * partway through the coroutine, so checks before that point refer to the finished level and
 * checks after it to the next one. The new scene is held back until at least one second has passed
 * and loading reaches 0.9, and is then released.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevelScript : MonoBehaviour
{
	/// <summary>
	/// Set on the first player entry so further trigger hits never start a second upload or scene
	/// load.
	/// </summary>
	private bool loaded;

	/// <summary>
	/// When set, every player entry clears skipBoss1Anim, even after loading has already begun.
	/// </summary>
	public bool reloadSkippedAnims;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("Player"))
		{
			if (reloadSkippedAnims)
			{
				CarryoverInfo.Instance.skipBoss1Anim = false;
			}
			if (!loaded)
			{
				loaded = true;
				// Uploads only with Steam running and the level timer active; seconds become whole
				// milliseconds, so 12.345 s gives 12345, on the board named "Level" plus the level
				// number.
				if (SteamManager.Initialized && CarryoverInfo.Instance.timerManager.levelTimer.initiated)
				{
					CarryoverInfo.Instance.steamCommands.GetLeaderboardAndUploadScore((int)(CarryoverInfo.Instance.timerManager.levelTimer.time * 1000f), "Level" + CarryoverInfo.Instance.currentLevel);
				}
				StartCoroutine(LoadNewScene());
			}
		}
	}

	private IEnumerator LoadNewScene()
	{
		CarryoverInfo.Instance.checkpointUsed = false;
		// Kept for the quick-finish check below, which runs after the timer restarts for the next level.
		float finishedLevelTime = CarryoverInfo.Instance.timerManager.levelTimer.time;
		// A zero time means the level timer never ran, so no split line or best time is written;
		// otherwise the timer is stopped afterwards.
		if (CarryoverInfo.Instance.timerManager.levelTimer.time > 0f)
		{
			if (CarryoverInfo.Instance.timerManager.runTimer.initiated)
			{
				TextWriter.WriteString(LevelNames.GetLevelString(CarryoverInfo.Instance.currentLevel) + "/" + CarryoverInfo.Instance.timerManager.runTimer.TimeString() + "/" + CarryoverInfo.Instance.timerManager.levelTimer.TimeString());
			}
			SaveBetterTime();
			CarryoverInfo.Instance.timerManager.levelTimer.initiated = false;
		}
		// Deaths are added to the stored totals only for levels up to 43.
		if (CarryoverInfo.Instance.currentLevel <= 43)
		{
			SaveLevelDeaths();
		}
		if (CarryoverInfo.Instance.currentLevel == 11)
		{
			CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_9");
		}
		if (CarryoverInfo.Instance.currentLevel == 22)
		{
			CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_10");
		}
		if (CarryoverInfo.Instance.currentLevel == 33)
		{
			CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_11");
		}
		// Only vertical velocity is carried into the next scene.
		CarryoverInfo.Instance.lastRalphVelocity = new Vector2(0f, GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity.y);
		GameObject.FindGameObjectWithTag("Player").GetComponent<RalphController>().camInst.GetComponent<SmoothFollow2D>().ZoomOut(0f);
		// Marked before counting so that finishing the last of levels 34 to 43 counts itself.
		CarryoverInfo.Instance.levelDataList[CarryoverInfo.Instance.currentLevel].completed = true;
		int completedSecretLevels = 0;
		for (int i = 1; i <= 10; i++)
		{
			if (CarryoverInfo.Instance.levelDataList[33 + i].completed)
			{
				completedSecretLevels++;
			}
		}
		if (completedSecretLevels == 10)
		{
			CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_16");
			CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_12");
		}
		int sceneID;
		bool showNextLevelText;
		// Started from scene select below the furthest level: go back to the level select (sceneID
		// -1), restart the timers, and still advance currentLevel.
		if (CarryoverInfo.Instance.fromSceneSelect && CarryoverInfo.Instance.furthestLevel != CarryoverInfo.Instance.currentLevel)
		{
			CarryoverInfo.Instance.timerManager.levelTimer.initiated = true;
			CarryoverInfo.Instance.StartOverallTimer(false);
			sceneID = -1;
			showNextLevelText = false;
			CarryoverInfo.Instance.currentLevel++;
		}
		else if (CarryoverInfo.Instance.currentLevel == 33)
		{
			sceneID = SceneManager.GetActiveScene().buildIndex + 1;
			showNextLevelText = false;
		}
		else if (CarryoverInfo.Instance.currentLevel >= 34)
		{
			// Each secret level step costs found secrets: steps 0, 3, 6 and 9 cost 3, the others
			// 4. Leaving level 36 takes 3 steps, needing 3+4+4 = 11 secrets; fewer sends the
			// player back to the level select.
			int secretsLeft = CarryoverInfo.Instance.GetTotalSecretsFound();
			int secretLevelSteps = CarryoverInfo.Instance.currentLevel - 33;
			for (int j = 0; j < secretLevelSteps; j++)
			{
				if (j % 3 == 0)
				{
					secretsLeft -= 3;
				}
				else
				{
					secretsLeft -= 4;
				}
			}
			if (secretsLeft >= 0)
			{
				sceneID = SceneManager.GetActiveScene().buildIndex + 1;
				showNextLevelText = true;
				CarryoverInfo.Instance.currentLevel++;
				// Music is chosen for the level just advanced to.
				switch (CarryoverInfo.Instance.currentLevel)
				{
				case 34:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_1);
					break;
				case 35:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_2);
					break;
				case 36:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_1);
					break;
				case 37:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_2);
					break;
				case 38:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_1);
					break;
				case 39:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_1);
					break;
				case 40:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_2);
					break;
				case 41:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_1);
					break;
				case 42:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_2);
					break;
				case 43:
					CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_1);
					break;
				}
			}
			else
			{
				sceneID = -1;
				showNextLevelText = false;
			}
		}
		else
		{
			sceneID = SceneManager.GetActiveScene().buildIndex + 1;
			showNextLevelText = true;
			CarryoverInfo.Instance.currentLevel++;
			// Queued rather than started at once.
			if (CarryoverInfo.Instance.currentLevel == 6)
			{
				CarryoverInfo.Instance.musicPlayer.PlayMusicTrackQueue(PlayMusic.MUSIC_TRACK.world1_2);
			}
			if (CarryoverInfo.Instance.currentLevel == 17)
			{
				CarryoverInfo.Instance.musicPlayer.PlayMusicTrackQueue(PlayMusic.MUSIC_TRACK.world2_2);
			}
			if (CarryoverInfo.Instance.currentLevel == 28)
			{
				CarryoverInfo.Instance.musicPlayer.PlayMusicTrackQueue(PlayMusic.MUSIC_TRACK.world3_2);
			}
		}
		// Runs after currentLevel has been advanced, or left as is when returning to the level
		// select.
		CarryoverInfo.Instance.HandleLevelEnd();
		AsyncOperation asyncSceneLoad;
		if (sceneID == -1)
		{
			if (CarryoverInfo.Instance.gameplaySettings.oldLevelSelect)
			{
				asyncSceneLoad = SceneManager.LoadSceneAsync("LevelSelectOld");
			}
			else
			{
				asyncSceneLoad = SceneManager.LoadSceneAsync("LevelSelect");
			}
		}
		else
		{
			asyncSceneLoad = SceneManager.LoadSceneAsync(sceneID);
		}
		// With activation off, Unity holds progress at 0.9, which the loop below waits for.
		asyncSceneLoad.allowSceneActivation = false;
		yield return new WaitForSeconds(1f);
		System.GC.Collect();
		while (asyncSceneLoad.progress <= 0.89f)
		{
			yield return null;
		}
		// The level timer is restarted for the next level unless it lies past maxLevel or the
		// level select is loading.
		if (CarryoverInfo.Instance.currentLevel != CarryoverInfo.Instance.maxLevel + 1 && showNextLevelText)
		{
			CarryoverInfo.Instance.levelTextRef.FadeOut();
			CarryoverInfo.Instance.timerManager.levelTimer.initiated = true;
			CarryoverInfo.Instance.timerManager.levelTimer.Reset();
		}
		if (CarryoverInfo.Instance.timerManager.runTimer.initiated)
		{
			// currentLevel is already advanced here, so 12 follows finishing level 11; the run
			// must be under 600 seconds.
			if (CarryoverInfo.Instance.currentLevel == 12 && CarryoverInfo.Instance.timerManager.runTimer.time < 600f)
			{
				CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_25");
			}
			if (CarryoverInfo.Instance.currentLevel == 12 && CarryoverInfo.Instance.deathsThisRun == 0)
			{
				CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_0");
			}
			if (CarryoverInfo.Instance.currentLevel == 23 && CarryoverInfo.Instance.deathsThisRun == 0)
			{
				CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_1");
			}
		}
		// A zero time means the timer never ran, as above.
		if (CarryoverInfo.Instance.timerManager.levelTimer.initiated && finishedLevelTime > 0f && finishedLevelTime < 30f)
		{
			CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_26");
		}
		// Activation is released only after the achievement checks, and the level death count is
		// cleared for the new level.
		asyncSceneLoad.allowSceneActivation = true;
		CarryoverInfo.Instance.deathsLevel = 0;
	}

	public void SaveBetterTime()
	{
		// Keeps only the lower of the stored and the current time.
		if (CarryoverInfo.Instance.timerManager.levelTimer.time < CarryoverInfo.Instance.levelDataList[CarryoverInfo.Instance.currentLevel].bestTime)
		{
			CarryoverInfo.Instance.levelDataList[CarryoverInfo.Instance.currentLevel].bestTime = CarryoverInfo.Instance.timerManager.levelTimer.time;
		}
	}

	private void SaveLevelDeaths()
	{
		// Adds this level's deaths to the stored total; deathsLevel is zeroed at the end of the
		// coroutine.
		CarryoverInfo.Instance.levelDataList[CarryoverInfo.Instance.currentLevel].deaths += CarryoverInfo.Instance.deathsLevel;
	}
}
