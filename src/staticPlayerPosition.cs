/*
 * Places the player at this object's position and rotation when the level starts. After delayMove
 * seconds (10 by default), it gives the player back movement and the weapon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class staticPlayerPosition : MonoBehaviour
{
    public Vector3 playerRotation;
    public float delayMove = 10;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(movePlayerToPosition());
    }

    IEnumerator movePlayerToPosition()
    {
        // Waits to the end of the first frame, then calls checkpointOverride on the pod before
        // moving the player.
        yield return new WaitForEndOfFrame();

        podManager.pod.checkpointOverride();
        playerControls.player.transform.position = transform.position;
        playerControls.player.transform.rotation = Quaternion.Euler(playerRotation);

        yield return new WaitForSeconds(delayMove);

        // Clears the pod's playerHere flag before movement is enabled again.
        podManager.pod.playerHere = false;
        playerControls.player.GetComponent<playerControls>().playerCanMove(true);
        playerControls.player.GetComponent<playerWeapons>().unholsterWeapon();
    }
}
