/*
 * Forwards direct and explosion hits on a leg to the boss as legHit calls carrying legNumber, and
 * switches its BoxCollider off when enemyDied arrives.
 */
using UnityEngine;

public class squidLeg : MonoBehaviour
{
    public int legNumber;
    public squidBoss bossScript;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    /// <summary>
    /// legNumber must match this leg's index in the boss's squidLegs array.
    /// </summary>
    public void gotHit( float amount )
    {
        if ( bossScript )
        {
            bossScript.legHit( amount, legNumber );
        }
    }

    public void explosionHit( float amount )
    {
        if ( bossScript )
        {
            bossScript.legHit( amount, legNumber );
        }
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
