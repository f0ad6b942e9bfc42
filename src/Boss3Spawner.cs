/*
 * Spawns one object at a time at the spawner's position, alternating between two prefabs, and
 * spawns the next only after the current one is cleared. The coroutine polls the shared
 * objectActive flag every 0.1 seconds. DestroySpawn resets that flag when a tracked object enters
 * a trigger marked as spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss3Spawner : MonoBehaviour
{
    public bool objectActive;
    public GameObject[] objects;
    public bool stop;
    bool firstOne;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("v") && CarryoverInfo.Instance.devFeatures)
        {
            StartCoroutine(SpawnShit());
        }
    }

    public void StartSpawner()
    {
        StartCoroutine(SpawnShit());
    }

    IEnumerator SpawnShit()
    {
        yield return new WaitForSeconds(0.5f);
        while(!stop)
        {
            if (!objectActive)
            {
                objectActive = true;
                // firstOne starts false, so the first spawn is objects[1], then objects[0], then
                // objects[1] again, and so on.
                if (firstOne)
                {
                    // X and y come from the spawner, while z is taken from the prefab itself.
                    Instantiate(objects[0], new Vector3(transform.position.x, transform.position.y, objects[0].transform.position.z), transform.rotation);
                    firstOne = false;
                }
                else
                {
                    Instantiate(objects[1], new Vector3(transform.position.x, transform.position.y, objects[1].transform.position.z), transform.rotation);
                    firstOne = true;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
