/*
 * When a Player-tagged collider enters the trigger, the particle effect spawns at once. After
 * pickupDelay, gotNewWeapon is broadcast with playerPref to the player's hierarchy, and then the
 * pickup destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class weaponPickup : MonoBehaviour
{
    public string playerPref;

    public GameObject particle;

    public float pickupDelay = 0.1f;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            StartCoroutine(delayWeaponPickup(other.gameObject));
            if ((bool)particle)
            {
                Instantiate(particle, transform.position, Quaternion.Euler(0, 0, 0));
            }
        }
    }

    IEnumerator delayWeaponPickup(GameObject other)
    {
        yield return new WaitForSeconds(pickupDelay);
        // DontRequireReceiver lets the broadcast go through even if no component handles
        // gotNewWeapon.
        other.BroadcastMessage("gotNewWeapon", playerPref, SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }
}
