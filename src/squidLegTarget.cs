/*
 * Extra hit surface that relays direct and explosion hits to its squidLeg, and turns its own
 * BoxCollider off on enemyDied.
 */
using UnityEngine;

public class squidLegTarget : MonoBehaviour
{
    public squidLeg legScript;

    public void gotHit( float amount )
    {
        legScript.gotHit( amount );
    }

    public void explosionHit( float amount )
    {
        legScript.explosionHit( amount );
    }

    public void enemyDied()
    {
        BoxCollider myCollider = GetComponent<BoxCollider>();
        if ( myCollider )
        {
            myCollider.enabled = false;
        }
    }
}
