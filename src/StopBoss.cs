/*
 * Ends the boss fight when TheBoss enters this trigger. StopButtStuff plays the end track,
 * destroys TheBoss's BossMove and every object in stuffToDestroy, and untags and re-layers boss.
 * It then runs three coroutines side by side. One sets the kortslutninger animators to shorted one
 * by one, one winds sprite's animator down to a stop, and one fades sprite's colour to dark grey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class stopBoss : MonoBehaviour
{
    public MonoBehaviour moveScriptToDestroy;
    public GameObject boss;
    public SpriteRenderer sprite;

    public GameObject[] stuffToDestroy;
    public Animator[] kortslutninger;

    private void Start()
    {
        // The inspector value is replaced here. Once the component is destroyed it compares equal
        // to null, so a second entry does nothing.
        moveScriptToDestroy = GameObject.Find("TheBoss").GetComponent<BossMove>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "TheBoss" && moveScriptToDestroy != null)
        {
            StopButtStuff();
        }
    }

    public void StopButtStuff()
    {
        CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss2_end);
        Destroy(moveScriptToDestroy);
        foreach (GameObject item in stuffToDestroy)
        {
            Destroy(item);
        }
        boss.tag = "Untagged";
        boss.layer = 9; // bare for at være sikker. Dum sikker men hvabasta.

        StartCoroutine(KortAnims());
        StartCoroutine(Kortslutning());
        StartCoroutine(JkStartButtStuff());
    }

    IEnumerator KortAnims()
    {
        yield return new WaitForSeconds(0.25f);

        foreach(Animator item in kortslutninger)
        {
            // Each animator gets a random speed from 0.85 to 1.15, and they switch 0.5 s apart.
            item.speed = Random.Range(0.85f, 1.15f);
            item.SetBool("shorted", true);
            yield return new WaitForSeconds(0.5f);
            
        }
    }

    IEnumerator Kortslutning()
    {
        yield return new WaitForSeconds(0.5f);
        float slowdown = 0;
        float startSpeed = sprite.gameObject.GetComponent<Animator>().speed;
        // Speed steps down by 0.2 every 0.05 s until the step reaches the starting speed, e.g.
        // 1.0, 0.8, 0.6 and so on. It is then held at 0.2 for 2 s and set to 0.
        while (slowdown < startSpeed)
        {
            sprite.gameObject.GetComponent<Animator>().speed = startSpeed - slowdown;
            slowdown = slowdown + 0.2f;
            yield return new WaitForSeconds(0.05f);
        }
        sprite.gameObject.GetComponent<Animator>().speed = 0.2f;

        yield return new WaitForSeconds(2f);
        sprite.gameObject.GetComponent<Animator>().speed = 0f;
    }
    IEnumerator JkStartButtStuff()
    {
        yield return new WaitForSeconds(1.3f);

        float fade = 0f;

        // Every 0.1 s red falls while green and blue rise by a quarter as much, e.g. fade 0.4
        // gives (0.6, 0.1, 0.1). The final grey sets the end colour, since the loop stops short of
        // 0.8.
        while(fade < 0.8f)
        {
            sprite.color = new Color(1 - fade, 0 + (fade / 4), 0 + (fade / 4), 1);
            fade = fade + 0.05f;
            yield return new WaitForSeconds(0.1f);
        }
        sprite.color = new Color(0.2f, 0.2f, 0.2f, 1);
    }
}
