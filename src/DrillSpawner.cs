/*
 * Spawns copies of the drill prefab at this object's position and rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrillSpawner : MonoBehaviour
{
    public GameObject drill;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing U spawns a drill directly, with no other condition.
        if (Input.GetKeyDown("u"))
        {
            SpawnDrill();
        }
            
    }

    public void SpawnDrill()
    {
        Instantiate(drill, this.transform.position, this.transform.rotation);
    }

    public void SpawnDelay(float seconds)
    {
        StartCoroutine(SpawnAfterDelay(seconds));
    }

    IEnumerator SpawnAfterDelay(float seconds)
    {
        // The boss is moved at once, and the drill appears only after the delay.
        GetComponent<Boss3_1_movement>().MoveBoss();
        yield return new WaitForSeconds(seconds);
        SpawnDrill();

    }
}
