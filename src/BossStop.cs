using UnityEngine;

/// <summary>
/// Stops the boss moving on its first contact with a Lethal object.
/// </summary>
public class BossStop : MonoBehaviour
{
    public KilledBoss script;
    private bool doOnce;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.CompareTag("Lethal") && !doOnce) {
            doOnce = true;
            // Only set to false here, so later hits change nothing.
            script.doMove = false;
        }
    }
}
