/*
 * Pulls this pickup toward the player while it is within requiredDistance and the player's
 * controller is enabled, closing deltaTime × 4 of the gap each frame.
 */
using UnityEngine;

public class magneticPickup : MonoBehaviour
{
    public float requiredDistance = 10;

    void Start()
    {

    }

    void Update()
    {
        if (playerControls.player)
        {
            float dist = Vector3.Distance(transform.position, playerControls.player.transform.position);

            if (dist < requiredDistance && playerControls.controller.enabled)
            {
                transform.position = Vector3.Lerp(transform.position, playerControls.player.transform.position, Time.deltaTime * 4);
            }
        }
    }
}
