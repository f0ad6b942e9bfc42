/*
 * When the player first enters the trigger, starts two coroutines. One spawns a quick burst of 4
 * to 7 copies at preSpawnPos, 0.15 seconds apart; the other spawns an endless stream at spawnPos
 * every 0.8 to 1.7 seconds. Each spawned copy gets a random sprite from sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Slavespawner : MonoBehaviour
{
    [SerializeField]
    Transform spawnPos;

    [SerializeField]
    Transform preSpawnPos;

    [SerializeField]
    GameObject slave;

    [SerializeField]
    Sprite[] sprites;

    bool started;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player") && !started)
        {
            started = true;
            StartCoroutine(IE_KeepSpawning());

            StartCoroutine(IE_FastPreSpawn());
        }
    }

    IEnumerator IE_KeepSpawning()
    {
        // started is only ever set to true here, so the loop runs until the object or the
        // coroutine is stopped.
        while(started)
        {
            var spawned = Instantiate(slave, spawnPos.position, Quaternion.identity);


            spawned.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
            yield return new WaitForSeconds(Random.Range(0.8f, 1.7f));
        }
    }

    IEnumerator IE_FastPreSpawn()
    {
        int spawnCount = Random.Range(4, 8);
        for (var i= 0; i < spawnCount ; i++)
        {
            var spawned = Instantiate(slave, preSpawnPos.position, Quaternion.identity);

            spawned.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
            yield return new WaitForSeconds(0.15f);
        }
    }
}
