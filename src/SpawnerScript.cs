/*
 * Runs a fixed, timed enemy gauntlet over five spawn points once StartGauntlet is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnerScript : MonoBehaviour
{
    public GameObject enemy;
    public Transform SP1;
    public Transform SP2;
    public Transform SP3;
    public Transform SP4;
    public Transform SP5;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartGauntlet()
    {
        StartCoroutine(WaitSpawner());
    }

    /// <summary>
    /// Spawns 30 enemies over 35.5 s. SP4 comes at 2 s, SP2 at 5 s, SP2 and SP4 at 8 s, SP1–SP3 at
    /// 12 s, SP3–SP5 at 14 s, all five at 19 s, SP1 and SP4 at 24 s, and SP1, SP3 and SP5 at 27 s.
    /// Each call starts its own copy of this schedule.
    /// </summary>
    IEnumerator WaitSpawner()
    {
        yield return new WaitForSeconds(2);
        // Passing a transform parents each enemy under that spawn point.
        Instantiate(enemy, SP4);
        yield return new WaitForSeconds(3);
        Instantiate(enemy, SP2);
        yield return new WaitForSeconds(3);
        Instantiate(enemy, SP2);
        Instantiate(enemy, SP4);
        yield return new WaitForSeconds(4);
        Instantiate(enemy, SP1);
        Instantiate(enemy, SP2);
        Instantiate(enemy, SP3);
        yield return new WaitForSeconds(2);
        Instantiate(enemy, SP3);
        Instantiate(enemy, SP4);
        Instantiate(enemy, SP5);
        yield return new WaitForSeconds(5);
        Instantiate(enemy, SP1);
        Instantiate(enemy, SP2);
        Instantiate(enemy, SP3);
        Instantiate(enemy, SP4);
        Instantiate(enemy, SP5);
        yield return new WaitForSeconds(5);
        Instantiate(enemy, SP1);
        Instantiate(enemy, SP4);
        yield return new WaitForSeconds(3);
        Instantiate(enemy, SP1);
        Instantiate(enemy, SP3);
        Instantiate(enemy, SP5);
        yield return new WaitForSeconds(8);
        // The last two waves, at 35 s and 35.5 s, give all five points enemies at speed 10. This
        // needs a MovePlatform on the enemy prefab.
        Instantiate(enemy, SP1).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP2).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP3).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP4).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP5).GetComponent<MovePlatform>().speed = 10;
        yield return new WaitForSeconds(0.5f);
        Instantiate(enemy, SP1).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP2).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP3).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP4).GetComponent<MovePlatform>().speed = 10;
        Instantiate(enemy, SP5).GetComponent<MovePlatform>().speed = 10;

    }
}
