using UnityEngine;
using System.Collections;

//This script is attached to a trigger used for bites/melee attacks (It's the weapon). If this collides with the player it causes kickback and hurts the player
public class enemyBite : MonoBehaviour
{
    public float damage = 2; //amount to hurt the player
    public float canUseDelay = 1; //time in seconds before the bite can trigger
    public bool useReset = true; //if your enemy can hurt the player multiple times in a row, use the reset time to give the player some breathing space
    public bool playerOnly; //player only, enemies cant attack enemies
    public bool enemyOnly; //hurt enemies only, player invinvible
    public bool oneTimeUse; //this will cause the enemy to be unable to hit the target again once it has successfully done so
    public bool ignoreParent; //if the enemy hurts itself or you dont want to link to it via bit code, use this
    Transform biteParent;

    bool canUse; //track
    bool isReset = true; //reset track
    bool stunned;

	void Start ()
    {
        // The bite stays inactive for canUseDelay seconds after spawning.
        StartCoroutine(delayUse());
	}

    IEnumerator delayUse()
    {
        yield return new WaitForSeconds(canUseDelay);
        canUse = true;
    }

    public void setEnemyParent(Transform other)
    {
        if (!ignoreParent)
        {
            biteParent = other;
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Stun lasts 8 seconds, matching the stun particle time in enemyHealth.
        if (!stunned)
        {

            //Weapon is active
            if (canUse && isReset)
            {
                //add extra parameters for friendly fire
                if (other.transform != biteParent)
                {
                    bool goodTarget = true;
                    Transform biteParentAggro = null;
                    //additional checks to make sure the enemy the bite trigger collides with is the same one that the enemy aggrod
                    if (biteParent)
                    {
                        // Assumes the parent has a basicGroundEnemy; if it does not, this throws.
                        var enemy = biteParent.GetComponent<basicGroundEnemy>();
                        //find out who this enemy is aggrod towards, if there is not an enemy it will be null
						biteParentAggro = enemy.getAggroObject ();
                        //the enemy trigger is not the same as the one the baseparent is aggroed towards
                        if (other.transform != biteParentAggro)
                        {
                            goodTarget = false;
                        }
                    }

                        //Target is the player or a valid enemy
                        if (other.tag == "Player" && goodTarget && !enemyOnly || other.tag == "Enemy" && (!playerOnly && goodTarget) || (other.tag == "Enemy" && enemyOnly))
                        {
                            if (biteParent)
                            {
                                // The parent's attack reset happens before damage, once per
                                // accepted hit.
                                biteParent.GetComponent<basicGroundEnemy>().doResetAttack();
                            }

                            //Hurt player
                            bool isPoison = name.Contains("acid");
                            
                            if (isPoison)
                            {
                            	// Bites whose object name contains "acid" deal no damage while the
                            	// saved toxinResistance value is nonzero, but still send the aggro
                            	// messages.
                            	if(saveManager.GetInt("toxinResistance") == 0)
                            	{
                            		other.SendMessage("gotHit", damage, SendMessageOptions.DontRequireReceiver);
                            	}
                            }
                            else
                            {
                            	other.SendMessage("gotHit", damage, SendMessageOptions.DontRequireReceiver);
							}
							//cause the player to become aggro towards whoever hurt them (This enemy stops following the player until attacked)
							other.SendMessage("enemyAlert", SendMessageOptions.DontRequireReceiver);
							//if the hit is an enemy, force aggro upon the enemy who dealt the hit
                            if (biteParent) 
							{
								// Makes the hit target aggro onto the bite's owner; receivers
								// without this method ignore it.
								other.SendMessage("forceSetAggroTarget", biteParent, SendMessageOptions.DontRequireReceiver);

								//this enemy is hurting another enemy
								if (other.tag == "Enemy") 
								{
									//send message to make whoever was hit (another enemy) aggrod towards the person who hit them
									other.SendMessage("checkForHurtAggro", biteParent, SendMessageOptions.DontRequireReceiver);
								}
                            }



                            //countdown until you can use the weapon again
                            if (!oneTimeUse)
                            {
                                // With useReset off and oneTimeUse off, OnTriggerStay can deal
                                // damage every physics step while overlapping.
                                if (useReset)
                                {
                                    StartCoroutine(doReset());
                                }
                            }
                            else { canUse = false; } //cant be used again
                        }
                    
                }
            }
        }
    }

    IEnumerator doReset()
    {
        isReset = false;
        // This 0.75 second gap is the player's breathing space between repeated bites.
        yield return new WaitForSeconds(0.75f); //changed from 1, 0.75 seems to be better feeling
        isReset = true;
    }


    public void enemyDied()
    {
        canUse = false;
    }

    public void stunEnemy()
    {
        StartCoroutine(doDelayedStun());
    }

    IEnumerator doDelayedStun()
    {
        stunned = true;
        yield return new WaitForSeconds(8);
        stunned = false;
    }
}
