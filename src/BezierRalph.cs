using System.Collections;
using UnityEngine;

/// <summary>
/// Carries Ralph along a quadratic Bezier curve from where he is to a target, arching
/// curveHeight above the midpoint, over duration seconds of scaled time (so a slowed timeScale
/// slows the flight too).
/// </summary>
public class BezierRalph : MonoBehaviour
{
    [SerializeField] private float duration = 0.5f;
    [SerializeField] private float curveHeight = 3f;

    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void DoBezier(Vector2 target)
    {
        StartCoroutine(IE_DoBezier(target));
    }

    IEnumerator IE_DoBezier(Vector2 target)
    {
        Vector2 start = transform.position;
        Vector2 control = (start + target) / 2 + Vector2.up * curveHeight;

        for (float t = 0; t < 1; t += Time.deltaTime / duration)
        {
            rb.velocity = Vector2.zero;
            SetPosition((1 - t) * (1 - t) * start + 2 * (1 - t) * t * control + t * t * target);
            yield return null;
        }

        rb.velocity = Vector2.zero;
        SetPosition(target);
    }

    private void SetPosition(Vector2 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }
}
