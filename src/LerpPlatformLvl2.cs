using UnityEngine;

/// <summary>
/// Eases toward a point 2.5 units right of the start, slowing as it gets close, once moveNow is
/// set.
/// </summary>
public class LerpPlatformLvl2 : MonoBehaviour
{
    public bool moveNow;

    Vector2 endPos;
    // Start is called before the first frame update
    void Start()
    {
        endPos = new Vector2(transform.position.x + 2.5f, transform.position.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (moveNow == true)
        {
            // Lerping from the current position gives exponential easing, so the end point is
            // approached but not exactly reached.
            transform.position = Vector2.Lerp(transform.position, endPos, 1 * Time.deltaTime);
        }
    }
}
