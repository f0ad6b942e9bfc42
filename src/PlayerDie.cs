/*
 * Handles the player's death. Contact with lethal, waterfall, water or lava triggers, or the
 * restart button, untags the player and calls Die with a DeathType. Die updates death counters and
 * achievements and plays a sound for the type. It then, at once or after a 0.1-second delay for
 * drowning, raises OnPlayerDie, disables the listed components, fades the screen to black and
 * reloads the active scene. Untagging makes later trigger contacts skip the death checks, and
 * isDying blocks the restart button, which keeps these entry points from starting a second death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

public class PlayerDie : MonoBehaviour
{
    public enum DeathType { None, RobotDrill, Drown, Waterfall, Lava }

    [SerializeField]
    private MonoBehaviour[] componentsToDeactivate;
    /// <summary>
    /// Both renderers are cast to SpriteRenderer on lava deaths, so they must be SpriteRenderers
    /// for that path.
    /// </summary>
    [SerializeField]
    private Renderer rendererToDeactivate;
    [SerializeField]
    private Renderer faceAnimeToDeactivate;

    [SerializeField] private GameObject WaterSplash;

    private Image fadeIMG;
    private Color fullBlack;
    private Color transparent;
    private GameObject pieces;
    /// <summary>
    /// Scaled seconds between starting the fade-out and reloading the scene.
    /// </summary>
    private float waitBeforeRestart = 0.4f;
    private bool isDying;

    public static event System.EventHandler OnPlayerDie;

    public bool testInvul;

    private void Start()
    {
       

        fullBlack = new Color(0, 0, 0, 1);
        transparent = new Color(0, 0, 0, 0);
        // Throws if the child is missing, since Find returns null and .gameObject is read from it.
        pieces = transform.Find("RalphPieces").gameObject;

        // The level timer restarts only on a fresh entry, not on a reload after a checkpoint.
        if (!CarryoverInfo.Instance.checkpointUsed)
        {
            CarryoverInfo.Instance.timerManager.levelTimer.Reset();
        }

        if (gameObject.name == "TestRalph")
        {
            GetComponent<RalphController>().enabled = true;
        }

    }

    private void Update()
    {
        if (InputManager.Instance.GetButtonDown(InputManager.ButtonNames.restartCheckpoint))
        {
            // The restart button is ignored in the scene named Level1 and while a death is already
            // running.
            if (SceneManager.GetActiveScene().name != "Level1" && !isDying)
            {
                gameObject.tag = "Untagged";
                Die(DeathType.None);
            };
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(testInvul)
        {
            return;
        }

        // Reacts only while tagged Player; every death path untags first, so a second trigger
        // during the same death does nothing.
        if (gameObject.CompareTag("Player"))
        {
            if (collider.gameObject.CompareTag("Lethal"))
            {
                gameObject.tag = "Untagged";
                Die(DeathType.RobotDrill);
            }
            else if (collider.gameObject.CompareTag("Waterfall"))
            {
                // The camera switches to the waterfall's splash object, found through the
                // trigger's parent WaterfallSource, with a damping of 0.35.
                var camFollower = this.GetComponent<RalphController>().camInst.GetComponent<SmoothFollow2D>();
                camFollower.target = collider.transform.parent.GetComponent<WaterfallSource>().splashGO.transform;
                camFollower.nonPlayerDamp = 0.35f;
                CarryoverInfo.Instance.diedFromWater = true;
                gameObject.tag = "Untagged";
                Die(DeathType.Waterfall);
            }
            else if (collider.gameObject.CompareTag("WaterTiles"))
            {
                CarryoverInfo.Instance.diedFromWater = true;
                Vector3 pos = transform.position;
                // Splash y is the player's y rounded to the nearest whole number plus 1.065; for
                // example, 3.4 becomes 4.065.
                pos.y = Mathf.Round(pos.y);
                pos.y += 1f + 0.065f;
                Instantiate(WaterSplash, pos, Quaternion.identity);
                gameObject.tag = "Untagged";
                Die(DeathType.Drown);
            }
            else if (collider.gameObject.CompareTag("LavaTiles"))
            {
                gameObject.tag = "Untagged";
                Die(DeathType.Lava);
            }
        }
    }


    //Do deathType.RobotDrill as standard, handle individual types
    public void Die(DeathType deathType)
    {
        isDying = true;
        GetComponent<RalphController>().DeathFace(false);

        GetComponent<TrailRenderer>().enabled = false;
        
          
        if (CarryoverInfo.Instance.skipBoss1Anim)
        {
            // Requesting none fades out whatever music is current without starting another track.
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.none);
        }
        

        //Steam tracking death
        CarryoverInfo.Instance.deathsAlltime += 1;
        CarryoverInfo.Instance.deathsLevel += 1;
        CarryoverInfo.Instance.deathsThisRun += 1;

        // Check achievements
        if (CarryoverInfo.Instance.deathsAlltime >= 1) CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_5");
        // Thresholds are 1, 100, 1000 and 10000 all-time deaths, and each death at or past a
        // threshold repeats its unlock call.
        if (CarryoverInfo.Instance.deathsAlltime >= 100) CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_6");
        if (CarryoverInfo.Instance.deathsAlltime >= 1000) CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_7");
        if (CarryoverInfo.Instance.deathsAlltime >= 10000) CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_8");

        // None, which comes from the restart button, plays no sound here and then takes the same
        // path below as the other non-drowning types.
        switch (deathType)
        {
            case DeathType.RobotDrill:
                CarryoverInfo.Instance.audioManager.Play("Die");
                break;
            case DeathType.Waterfall:
                CarryoverInfo.Instance.audioManager.Play("DieWaterfall");
                break;
            case DeathType.Drown:
                // Drowning hands the shared death steps to WaterWait, so none of the steps below
                // run for it now.
                DieWater();
                break;
            case DeathType.Lava:
                ((SpriteRenderer)rendererToDeactivate).color = Color.black;
                ((SpriteRenderer)faceAnimeToDeactivate).color = Color.black;
                // Pitch varies between 0.8 and 1.2 on each lava death.
                float randomPitch = Random.Range(0.8f, 1.2f);
                CarryoverInfo.Instance.audioManager.Play("DieLava", randomPitch);
                break;
        }

        if (deathType != DeathType.Drown)
        {
            InvokeDeathEvent();
            Deactivate();

            //Don't deactive the sprite here if dieing to lava, we'll fill it with black instead
            if (deathType != DeathType.Lava)
            {
                rendererToDeactivate.enabled = false;
                faceAnimeToDeactivate.enabled = false;
            }

            // Only RobotDrill deaths, which include Lethal contacts, scatter the pieces.
            if (deathType == DeathType.RobotDrill)
            {
                DeathPieces();
            }

            StartCoroutine(DeathFadeOut());
            CallWaitAndReloadScene(waitBeforeRestart);
        }
    }

    private void DieWater()
    {
        GetComponent<RalphController>().DeathFace(true);
        // Each of the two drowning sounds has an equal chance.
        float random = Random.Range(0f, 1f);
        float randomPitch = Random.Range(0.8f, 1.2f);
        if (random < 0.5) CarryoverInfo.Instance.audioManager.Play("DieDrowning1", randomPitch);
        else CarryoverInfo.Instance.audioManager.Play("DieDrowning2", randomPitch);

        // The renderers are never hidden on this path, so the body stays visible under the fade.
        StartCoroutine(WaterWait());
    }

    public void Deactivate()
    {
        for (int i = 0; i < componentsToDeactivate.Length; i++)
        {
            if(componentsToDeactivate[i] != null)
            {
                componentsToDeactivate[i].enabled = false;
            }   
        }
    }

    private void InvokeDeathEvent()
    {
        if (OnPlayerDie != null)
        {
            // Sender is this component and the event args are null, so handlers must not read
            // them.
            OnPlayerDie(this, null);
        }
    }

    public void CallWaitAndReloadScene(float seconds)
    {
        // Started by method name, so StopCoroutine with the same name can cancel the pending
        // reload.
        StartCoroutine("WaitAndReloadScene", seconds);
    }

    IEnumerator WaitAndReloadScene(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        ReloadScene();
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    IEnumerator WaterWait()
    {
        yield return new WaitForSeconds(0.1f);

        InvokeDeathEvent();
        Deactivate();
        StartCoroutine(DeathFadeOut());
        CallWaitAndReloadScene(waitBeforeRestart);
       
    }

    public void FadeBackIn()
    {
        StartCoroutine(DeathFadeIn());
    }

    IEnumerator DeathFadeOut()
    {
        // Looks up the FadeDeath image on every call; a scene without it throws here.
        fadeIMG = GameObject.Find("FadeDeath").GetComponent<Image>();
        fadeIMG.enabled = true;
        CarryoverInfo.Instance.doFade = true;

        // This pause uses scaled time while the ramp below uses unscaled time, so the ramp still
        // advances when time scale is zero.
        yield return new WaitForSeconds(0.15f);

        float fadeTime = 0.15f;
        // t starts at 0.01 and the loop can stop a little short of fadeTime, so the colour is
        // forced to full black afterwards.
        for (float t = 0.01f; t <= fadeTime; t += Time.unscaledDeltaTime)
        {
            fadeIMG.color = Color.Lerp(transparent, fullBlack, Mathf.Min(1, t / fadeTime));
            yield return null;
        }

        fadeIMG.color = fullBlack;
    }

    IEnumerator DeathFadeIn()
    {
        fadeIMG = GameObject.Find("FadeDeath").GetComponent<Image>();
        fadeIMG.enabled = true;
        fadeIMG.color = fullBlack;

        // Fades from black to clear over 0.2 unscaled seconds, then disables the image so it no
        // longer draws.
        float fadeTime = 0.2f;
        for (float t = 0.01f; t <= fadeTime; t += Time.unscaledDeltaTime)
        {
            fadeIMG.color = Color.Lerp(fullBlack, transparent, Mathf.Min(1, t / fadeTime));
            yield return null;
        }

        fadeIMG.color = transparent;
        fadeIMG.enabled = false;
    }

    public void DeathPieces()
    {
        if (pieces != null)
        {
            Vector2 velocity = GetComponent<RalphController>().liveVelocity;
            pieces.SetActive(true);
            for (int i = 0; i < pieces.transform.childCount; i++)
            {
                // Each child gets the player's last live velocity times its own random factor of
                // 0.9 to 1.1, so the pieces spread apart; every child needs a Rigidbody2D.
                pieces.transform.GetChild(i).GetComponent<Rigidbody2D>().velocity = velocity * Random.Range(0.9f, 1.1f);
            }
        }
    }
}
