using System.Collections;
using UnityEngine;

/// <summary>
/// A destructible block that a carving platform shakes (StartShake) and then removes
/// (DestroyThisNow).
/// </summary>
public class ShakePlatform1 : MonoBehaviour
{
    [SerializeField] private float shakeAmount = 0.2f;

    public void StartShake()
    {
        StartCoroutine(IE_Shake());
    }

    public void DestroyThisNow()
    {
        Destroy(gameObject);
    }

    IEnumerator IE_Shake()
    {
        // Jolts right and left every 0.05 s until the block is destroyed.
        while (true)
        {
            transform.position += new Vector3(shakeAmount, 0, 0);
            yield return new WaitForSeconds(0.05f);
            transform.position -= new Vector3(shakeAmount, 0, 0);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
