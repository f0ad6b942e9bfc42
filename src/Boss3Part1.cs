using System.Collections;
using UnityEngine;

/// <summary>
/// First part of the world 3 boss, on the object "Boss3". It has its drill spawners fire in turn,
/// and each homing drill that reaches it (DrillShot) costs it a hit point. At 0 the part ends: the
/// firing stops, the part's end music plays and nextPart is switched on.
/// </summary>
public class Boss3Part1 : MonoBehaviour
{
    public int hp = 3;
    [SerializeField] private DrillSpawner[] drillSpawners;
    // Passed to DrillSpawner.SpawnDelay: the boss moves first, the drill follows after this delay.
    [SerializeField] private float spawnDelay = 1f;
    [SerializeField] private float timeBetweenDrills = 4f;
    [SerializeField] private GameObject nextPart;

    void Start()
    {
        StartCoroutine(IE_FireDrills());
    }

    IEnumerator IE_FireDrills()
    {
        int spawner = 0;

        while (hp > 0)
        {
            drillSpawners[spawner].SpawnDelay(spawnDelay);
            spawner = (spawner + 1) % drillSpawners.Length;
            yield return new WaitForSeconds(timeBetweenDrills);
        }
    }

    public void LoseHP()
    {
        // Drills still flying after the end cost nothing more.
        if (hp <= 0)
        {
            return;
        }

        hp--;

        if (hp == 0)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss3_part1_end);
            nextPart.SetActive(true);
        }
    }
}
