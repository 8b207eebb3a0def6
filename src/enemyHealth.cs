using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class enemyHealth : MonoBehaviour
{
	public float particleDelay = 0;
	public GameObject deathParticle;
	public GameObject stunParticle;
	public float health = 5.0f; //helath of the enemy, if it reaches 0 or less it calls doDeath and is removed
	bool canHurt = true; //set false when gotHit is called, then reset shortly after
	bool isDead; //safety
	public bool canIncreasePcDifficulty = true;
	public lootDrop[] loot;
	[System.Serializable]
	public class lootDrop
	{
		public GameObject lootObject;
		public float dropChance = 25.0f;
	}

	void Start ()
	{

	}

	//This is to make combat slightly easier at first due to overpowering player spells
	IEnumerator delayIncreaseDifficulty()
	{
		yield return new WaitForSeconds(0.1f);

		if (canIncreasePcDifficulty)
		{
			basicGroundEnemy bg = GetComponent<basicGroundEnemy> ();
			if (bg) {
				if (bg.isAggressive)
				{
					health *= 1.3f;
				}
			}
		}
	}
    void Update ()
    {

    }

    public void gotHit(float amount)
    {
        if (canHurt)
        {
            // healthReduced is broadcast on every accepted hit, even after death.
            BroadcastMessage("healthReduced", SendMessageOptions.DontRequireReceiver);
            // Hits within 0.1 seconds of an accepted hit are dropped, so several body parts struck
            // at once deal damage only once.
            canHurt = false;
            StartCoroutine(resetHurt());
            if (!isDead)
            {
                health -= amount;
                //keep this on a countdown until it hits 0
                if (health <= 0) //if it has reached zero
                {
                    isDead = true; //mark as dead
                    doDeath(); //do death stuff
                }
                else
                {
                    //If not dead do this
                    BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
                }
            }

        }
    }


    IEnumerator resetHurt()
    {
        canHurt = false;
        yield return new WaitForSeconds(0.1f);
        canHurt = true;
    }

    public void explosionHit(float amount)
    {
        // Same gate as gotHit, so an explosion inside the hurt window does nothing.
        if (canHurt)
        {
            gotHit(amount);
        }
    }

    void doDeath()
    {
        //Stop the scale up animation if any is happening.
        BroadcastMessage("setScaleState", false, SendMessageOptions.DontRequireReceiver);

        sideMissionProgress prog = GetComponent<sideMissionProgress>();
        if(prog)
        {
            prog.checkProgress();
        }

        //remove stun effect particle (if in use)
        if (stunParticle) { stunParticle.SetActive(false); }

        //do other stuff like particle effects
        StartCoroutine(extraDeathContent());

        //if it has a charactercontroller ignore collision, to stop bizzare bouncing off dead body
        CharacterController playercc = playerControls.player.GetComponent<CharacterController>();
        CharacterController cc = transform.GetComponent<CharacterController>();
        if (cc != null && playercc != null)
        {
            Physics.IgnoreCollision(cc,playercc);
        }

        //clear enemy id
        propId pid = GetComponent<propId>();
        if (pid)
        {
            pid.propDestroyed();
        }

        //apply new layer, so the enemy cant damage teammates after its dead (safety if collider is not disabled). Layer 2 means a character controller will ignore the enemy
        gameObject.layer = 2;
        playerControls.player.gameObject.BroadcastMessage("killedEnemy", transform, SendMessageOptions.DontRequireReceiver);
        //Send message to all scripts on this object to handle death
        BroadcastMessage("enemyDied", SendMessageOptions.DontRequireReceiver);
        // enemyHurt is broadcast after enemyDied so the flash still plays, while enemyAnimator
        // ignores it once dead.
        BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
        StartCoroutine(delayParticle());
    }

    IEnumerator delayParticle()
    {
        yield return new WaitForSeconds(particleDelay);
        //spawn in the particle effect on death
		//called after the delay
		GameObject tempP = Instantiate(deathParticle, transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
		// Parenting to the enemy means the particle is removed along with the enemy.
		tempP.transform.parent = transform;//parent it to the enemy, just incase it kills the enemy who would normally destroy it, so lets fix that
    }

    IEnumerator extraDeathContent()
    {
        yield return new WaitForSeconds(1);
        CharacterController getC = transform.GetComponent<CharacterController>();

        if (getC)
        {
            getC.enabled = false;
        }

        if (loot.Length > 0)
        {
            for(int i = 0; i < loot.Length;i++)
            {
                // Each entry rolls on its own, so 25 gives a 25 percent chance and several items
                // can drop together.
                float chance = Random.Range(0.0f, 100.0f);
                if (loot[i].dropChance > chance)
                {
                    GameObject spawnLoot = Instantiate(loot[i].lootObject, transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
                    var rb = spawnLoot.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        // Integer Random.Range excludes the max, so the upward push is 200 to 399.
                        rb.AddForce(Random.Range(-300, 300), Random.Range(200, 400), Random.Range(-300, 300));
                    }
                }
            }
        }
    }

    public void doStun()
    {
        BroadcastMessage("stunEnemy", SendMessageOptions.DontRequireReceiver);
        StartCoroutine(showStunParticle());
    }

    IEnumerator showStunParticle()
    {
        if (stunParticle) { stunParticle.SetActive(true); }
        yield return new WaitForSeconds(8);
        if (stunParticle) { stunParticle.SetActive(false); }
    }
}
