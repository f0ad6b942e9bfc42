/*
 * Acts as a floor button. The first contact by the player or a Lethal object presses it and
 * releases both linked MovePlatforms by clearing their wait flags.
 */
using UnityEngine;

public class EnableTwoPlatformsZalderen : MonoBehaviour
{
    public Sprite[] sprites;
    SpriteRenderer render;
    public GameObject platformToMove;
    public GameObject platformTwo;

    public bool isDown;
    public bool hasBeenActivated;

    // Start is called before the first frame update
    void Start()
    {
        render = gameObject.GetComponent<SpriteRenderer>();

        // A button marked as already activated starts pressed and releases the platforms at once.
        if (hasBeenActivated)
        {
            isDown = true;
            ActivateButton();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // sprites[1] shows the pressed button and sprites[0] the released one, so the array needs
        // two entries.
        if (isDown)
            render.sprite = sprites[1];
        else
            render.sprite = sprites[0];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((collision.gameObject.tag == "Player" || collision.gameObject.tag == "Lethal") && !isDown)
        {
            isDown = true;
            ActivateButton();
        }

    }

    public void ActivateButton()
    {
        platformToMove.GetComponent<MovePlatform>().wait = false;
        platformTwo.GetComponent<MovePlatform>().wait = false;
    }
}
