/*
 * Turns off the child named "Heat Distortion System" when heat waves are disabled in the graphics
 * settings.
 */
using UnityEngine;

public class Torch : MonoBehaviour {

    private void Start()
    {
        if(!CarryoverInfo.Instance.graphicsSettings.heatWaves)
        {
            transform.Find("Heat Distortion System").GetComponent<ParticleSystem>().gameObject.SetActive(false);
        }
    }
}
