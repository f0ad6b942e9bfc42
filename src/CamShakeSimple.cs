using System.Collections;
using UnityEngine;

/// <summary>
/// On the Player object. DoShake jolts the main camera around its resting local position, by
/// amount * strength units fading out over duration, when the camera-shake option is on. Shakes
/// closer together than cooldown are dropped; reduceCooldown (long rumbles) shortens the cooldown,
/// and ignoreCooldown (a heavy landing) skips it.
/// </summary>
public class CamShakeSimple : MonoBehaviour
{
    public bool reduceCooldown;
    [SerializeField] private float cooldown = 0.3f;
    [SerializeField] private float reducedCooldown = 0.02f;
    [SerializeField] private float duration = 0.3f;
    [SerializeField] private float strength = 0.02f;

    private Transform cam;
    private Vector3 restPosition;
    private Coroutine shake;
    private float lastShakeTime = -100f;

    public void DoShake(float amount, bool ignoreCooldown)
    {
        if (!CarryoverInfo.Instance.gameplaySettings.camShake || Camera.main == null)
        {
            return;
        }
        if (!ignoreCooldown && Time.time - lastShakeTime < (reduceCooldown ? reducedCooldown : cooldown))
        {
            return;
        }
        lastShakeTime = Time.time;
        StopShaking();
        cam = Camera.main.transform;
        restPosition = cam.localPosition;
        shake = StartCoroutine(IE_Shake(amount * strength));
    }

    public void StopShaking()
    {
        if (shake != null)
        {
            StopCoroutine(shake);
            shake = null;
            cam.localPosition = restPosition;
        }
    }

    IEnumerator IE_Shake(float magnitude)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            float fade = magnitude * (1 - t / duration);
            cam.localPosition = restPosition + new Vector3(Random.Range(-fade, fade), Random.Range(-fade, fade), 0);
            yield return null;
        }
        cam.localPosition = restPosition;
        shake = null;
    }
}
