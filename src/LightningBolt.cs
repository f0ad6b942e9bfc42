/*
 * On any collision, the bolt logs what it hit and destroys itself; hitting a Magnet-tagged object
 * first activates that Magnet and plays a particle burst at the bolt's position.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
    [SerializeField] GameObject particles;

    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        if (collisionInfo.transform.CompareTag("Magnet"))
        {
            collisionInfo.transform.GetComponent<Magnet>().Activate();

            GameObject spawnedParticles = GameObject.Instantiate(particles, this.transform.position, Quaternion.identity);
            spawnedParticles.GetComponent<ParticleSystem>().Play();
        }

        Debug.Log(collisionInfo.transform.name);

        GameObject.Destroy(this.gameObject);

    }


}
