using UnityEngine;

/// <summary>
/// Pressure button: isDown while at least one object stands on it.
/// </summary>
public class Lvl2Button1 : MonoBehaviour
{
    public bool isDown;
    private int objectsOnButton;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        objectsOnButton++;
        isDown = true;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        objectsOnButton--;
        isDown = objectsOnButton > 0;
    }
}
