using System.Collections;
using UnityEngine;

/// <summary>
/// Speed pad on a trigger tagged "SpeedPlatform". Whoever enters (RalphController,
/// ZalderenTriggers) reads these settings and launches itself: speedPlatformBoi is the impulse,
/// along angle when overrideAngle is set, otherwise along the pad's own z rotation.
/// </summary>
public class SpeedPlatform : MonoBehaviour
{
    public int speedPlatformBoi = 20;
    public bool overrideAngle;
    public int angle;

    [Header("Bools")]
    public bool delayOneFrame;
    public bool removeSolidRalph;
    public bool clampSpeed;
    public bool alsoResetJump;

    // Only gates the jump reset; the launch itself happens whether or not the pad is ready.
    public bool isReady = true;
    [SerializeField] private float cooldown = 0.5f;

    public void GivePower()
    {
        if (isReady)
        {
            StartCoroutine(IE_Cooldown());
        }
    }

    IEnumerator IE_Cooldown()
    {
        isReady = false;
        yield return new WaitForSeconds(cooldown);
        isReady = true;
    }
}
