/*
 * Plays a named sound through the shared audio manager at a pitch drawn from 1 ± pitchVariantion.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    [SerializeField]
    private float pitchVariantion;

    public void Play(string soundString)
    {
        CarryoverInfo.Instance.audioManager.Play(soundString, Random.Range(1-pitchVariantion, 1+pitchVariantion));
    }
}
