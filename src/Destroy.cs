/*
 * Removes or disables its object, optionally spawning a short-lived particle effect. It acts
 * either when called directly or once UpdateProgress has been called enough times.
 */
using UnityEngine;
 
public class Destroy : MonoBehaviour
{
    public Transform DestroyParticles;
    public bool IsDisable;
    public int DestroyOnProgress = 0;
    public float OffsetZ = -3f;
 
    int _progress = 0;
 
    public void UpdateProgress()
    {
        _progress++;
 
        // With DestroyOnProgress 0 or 1 the first call acts; with 3, the third. The counter is
        // never reset, so every later call acts again.
        if (_progress >= DestroyOnProgress)
        {
            DestroyObject();
        }
    }
 
    public void DestroyObject()
    {
        if (DestroyParticles)
        {
            var spawnPosition = transform.position;
            // The effect keeps the object's x and y, but its z is forced to OffsetZ.
            spawnPosition.z = OffsetZ;
            var particles = Instantiate(DestroyParticles, spawnPosition, Quaternion.identity);
            // The spawned effect is destroyed after 1 second.
            Destroy(particles.gameObject, 1f);
        }
 
        if (IsDisable) gameObject.SetActive(false);
        else Destroy(gameObject);
    }
}
