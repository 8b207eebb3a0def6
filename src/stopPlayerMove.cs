/*
 * The first time an object with targetTag enters this trigger, freezes the player for delay
 * seconds and then lets them move again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class stopPlayerMove : MonoBehaviour
{
    public string targetTag = "Player";
    public float delay = 1f;
    private bool used;

    void OnTriggerEnter( Collider other )
    {
        if ( !used )
        {
            if ( other.tag == targetTag )
            {
                // used is set before the freeze starts, so the trigger fires only once, even after
                // the player can move again.
                used = true;
                StartCoroutine( stopPlayer() );
            }
        }
    }

    IEnumerator stopPlayer()
    {
        playerControls.player.GetComponent<playerControls>().playerCanMove( false );
        yield return new WaitForSeconds( delay );
        playerControls.player.GetComponent<playerControls>().playerCanMove( true );
    }
}
