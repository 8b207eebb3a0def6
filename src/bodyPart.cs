using UnityEngine;

//This script is to be added to the body part of an enemy. Upon being hit, this script knows the body part
//that the weapon has hit the enemy and sends a message back to the main enemy script. It already has scripting for
//passing corret damage amounts from the source script
public class bodyPart : MonoBehaviour {
    public enemyHealth healthScript; //assign the main script here (Can be found on the root object)
    public float damageMultiplier = 1.0f; //enemy will be killed instantly if this is set to 100 or more, else
    //multiply the damage by some number (0.5f will mean only half the damage)


	void Start () {
	
	}

    void Update ()
    {

    }

    /// <summary>
    /// Reached through SendMessage by name, so renaming it stops hits on this part from ever
    /// reaching enemyHealth.
    /// </summary>
    void gotHit(float amount)
    {
        if (healthScript)
        {
            Debug.Log("Hit body part " + transform.name);
            // The multiplier only scales the amount; a value of 100 kills only when the scaled hit
            // is at least the remaining health, e.g. 0.1 damage times 100 is just 10.
            healthScript.gotHit(amount*damageMultiplier); //sends message back to enemyhealth.cs with damage amount
        }
    }

    public void enemyDied()
    {
        Collider col = GetComponent<Collider>();
        if (col)
        {
            // Turning the collider into a trigger keeps it for hit detection while bodies stop
            // colliding with the corpse.
            col.isTrigger = true;
        }
    }
		
}
