/*
 * When this trigger leaves a collider tagged Water, it calls resubmerge on its parent's
 * fishBehaviour; entering water does nothing.
 */
using UnityEngine;

public class checkSubmerge : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Water")
        {
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Water")
        {
            fishBehaviour getFish = transform.parent.transform.GetComponent<fishBehaviour>();
            if (getFish)
            {
                getFish.resubmerge();
            }
        }
    }
}
