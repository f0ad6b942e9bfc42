using UnityEngine;

/// <summary>
/// Mirror of LerpPlatformLvl2: moves 2.5 units left, at five times the rate.
/// </summary>
public class LerpPlatformLvl3 : MonoBehaviour
{
    public bool moveNow;

    Vector2 endPos;
    // Start is called before the first frame update
    void Start()
    {
        endPos = new Vector2(transform.position.x - 2.5f, transform.position.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (moveNow == true)
        {
            // The factor 5*deltaTime passes 1 below 5 fps, which snaps the platform straight to
            // endPos.
            transform.position = Vector2.Lerp(transform.position, endPos, 5 * Time.deltaTime);
        }
    }
}
