/*
 * On any collision, the bullet destroys itself and spawns a hit effect there, removed after 1.5
 * seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public GameObject bulletHitEffectPrefab;

    void OnCollisionEnter(Collision other)
    {
        Destroy(gameObject);
        GameObject bulletHitEffect = Instantiate(bulletHitEffectPrefab, transform.position, transform.rotation);
        Destroy(bulletHitEffect, 1.5f);
    }
}
