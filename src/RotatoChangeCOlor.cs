/*
 * Shows whether a rotato platform is moving. It uses the first sprite and silences its Sound child
 * while the MovePlatform waits, and uses the second sprite with sound while it moves. With
 * startOff, Start flips wait, the child RotatePlatform's go and every child Animator's running
 * state.
 */
using UnityEngine;

public class RotatoChangeCOlor : MonoBehaviour
{
    public Sprite[] sprites;
    SpriteRenderer render;
    MovePlatform move;
    public bool startOff;
    GameObject soundObj;
    // Start is called before the first frame update
    void Start()
    {
        move = GetComponent<MovePlatform>();
        render = GetComponent<SpriteRenderer>();
        // Requires a child named Sound; each instance gets a random pitch between 0.8 and 1.2.
        soundObj = transform.Find("Sound").gameObject;

        soundObj.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        if (startOff)
        {
            soundObj.SetActive(false);
            move.wait = !move.wait;
            // Each of these is inverted rather than set, so startOff flips whatever state the
            // inspector gave.
            GetComponentInChildren<RotatePlatform>().go = !GetComponentInChildren<RotatePlatform>().go;

            Animator[] animators = GetComponentsInChildren<Animator>();
            foreach(Animator anim in animators)
            {
                // Toggles each animator: stopped ones start at speed 1, running ones stop.
                if(anim.speed == 0)
                    {
                    anim.speed = 1;
                }
                else
                {
                    anim.speed = 0;
                }
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the sprite and sound follow wait whichever code changes it. The
        // sprites array needs at least two entries.
        if (move.wait)
        {
            render.sprite = sprites[0];
            soundObj.SetActive(false);
            return;
        }
        else
        {
            render.sprite = sprites[1];
            soundObj.SetActive(true);
        }
    }
}
