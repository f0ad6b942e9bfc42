using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes a boss platform for shakeTime seconds when it starts, jolting it right and left every
/// 0.05 s. isShaking is set while it does; DestroyPlatform spawns no crumble meanwhile.
/// </summary>
public class ShakePlatform : MonoBehaviour
{
    public bool isShaking;
    [SerializeField] private float shakeTime = 1f;
    [SerializeField] private float shakeAmount = 0.1f;

    void Start()
    {
        StartCoroutine(IE_Shake());
    }

    IEnumerator IE_Shake()
    {
        isShaking = true;
        float startTime = Time.time;

        // Each right jolt is undone by the left one, so the platform ends where it was.
        while (Time.time - startTime < shakeTime)
        {
            transform.position += new Vector3(shakeAmount, 0, 0);
            yield return new WaitForSeconds(0.05f);
            transform.position -= new Vector3(shakeAmount, 0, 0);
            yield return new WaitForSeconds(0.05f);
        }

        isShaking = false;
    }
}
