using UnityEngine;

/// <summary>
/// Button of a temporary gate: shows pressedSprite once the player touches it. The gate itself is
/// released by the trigger's EnableMovePlatform; when the gate is back at its start, MovePlatform
/// calls ResetSprite.
/// </summary>
public class TempGatesButton : MonoBehaviour
{
    [SerializeField] private Sprite pressedSprite;

    private SpriteRenderer spriteRenderer;
    private Sprite releasedSprite;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        releasedSprite = spriteRenderer.sprite;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            spriteRenderer.sprite = pressedSprite;
        }
    }

    public void ResetSprite()
    {
        spriteRenderer.sprite = releasedSprite;
    }
}
