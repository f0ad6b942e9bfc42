/*
 * Shows onSprite or offSprite on this object's SpriteRenderer, matching the magnet's state.
 */
using UnityEngine;

public class MagnetSprite : MonoBehaviour
{
    [SerializeField] Sprite onSprite;
    [SerializeField] Sprite offSprite;

    public void ChangeSprite(bool isOn)
    {
        GetComponent<SpriteRenderer>().sprite = (isOn) ? onSprite : offSprite;
    }

}
