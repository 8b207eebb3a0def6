/*
 * Watches for objects tagged Water entering or leaving this trigger. It relays enteredWater or
 * exitedWater to root and starts or stops the particle system. Both root and particle are optional
 * and skipped when unset.
 */
using UnityEngine;

public class enemyWaterTrigger : MonoBehaviour
{
    public GameObject root;
    public ParticleSystem particle;

    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Water")
        {
            if (root)
            {
                root.SendMessage("enteredWater", SendMessageOptions.DontRequireReceiver);
            }
            if (particle)
            {
                particle.Play();
            }
        }
    }
    void OnTriggerExit (Collider other)
    {
        if (other.tag == "Water")
        {
            if (root)
            {
                root.SendMessage("exitedWater", SendMessageOptions.DontRequireReceiver);
            }
            if (particle)
            {
                particle.Stop();
            }
        }
    }
}
