using System.Collections;
using UnityEngine;

/// <summary>
/// Green shard pickup. Ralph gets his push-jump back himself when he touches a ready shard
/// (RalphController.GravityWait); GivePower hides the shard until it comes back.
/// </summary>
public class RefreshJump : MonoBehaviour
{
    public bool isReady = true;
    [SerializeField] private float respawnTime = 2f;

    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void GivePower()
    {
        StartCoroutine(IE_Respawn());
    }

    IEnumerator IE_Respawn()
    {
        isReady = false;
        spriteRenderer.enabled = false;
        yield return new WaitForSeconds(respawnTime);
        spriteRenderer.enabled = true;
        isReady = true;
    }
}
