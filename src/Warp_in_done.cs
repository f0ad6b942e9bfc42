/*
 * Restores a parent's normal look after a warp. Start must run first to cache the sibling sprite
 * and face object; WarpedIn then clears the animator's "go" flag, restores the sprite and trail
 * width, and shows the face.
 */
using UnityEngine;

public class Warp_in_done : MonoBehaviour
{
    private Sprite defaultSprite;
    private GameObject faceAnim;
    private SpriteRenderer spriteRend;

    // Start is called before the first frame update
    void Start()
    {
        faceAnim = transform.parent.Find("FaceAnimation").gameObject;
        spriteRend = transform.parent.Find("Sprite").GetComponent<SpriteRenderer>();
        defaultSprite = spriteRend.sprite;
    }

    public void WarpedIn()
    {
        GetComponent<Animator>().SetBool("go", false);
        spriteRend.sprite = defaultSprite;
        transform.parent.GetComponent<TrailRenderer>().widthMultiplier = 1;
        faceAnim.SetActive(true);
    }
}
