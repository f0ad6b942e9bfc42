using UnityEngine;

public class SecretCollision : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Kept in the level's data and saved at the level's end with the rest, like the best time.
            CarryoverInfo.Instance.levelDataList[CarryoverInfo.Instance.currentLevel].foundSecret = true;

            // Not every level has a sign for its secret.
            CheckSecretFound sign = FindObjectOfType<CheckSecretFound>();
            if (sign != null)
            {
                sign.DisplaySecretSign();
            }
        }
    }
}
