/*
 * On start, logs a message and plays the "CrystalForm" sound through the AudioManager on
 * CarryoverInfo's object. KeepAliveUntil, when run as a coroutine, destroys the object after the
 * given delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cluster : MonoBehaviour
{
    [SerializeField] string soundOnCreate;
    [SerializeField] string soundOnDestroy;

    void Start()
    {
        Debug.Log("Start cluster");
        CarryoverInfo.Instance.GetComponent<AudioManager>().Play("CrystalForm");
    }

    IEnumerator KeepAliveUntil(float cooldown)
    {
        yield return new WaitForSeconds(cooldown);
        GameObject.Destroy(this.gameObject);
    }
}
