/*
 * Passes each Enemy-tagged collider inside this trigger to the pug as an aggro target. It skips
 * puzzle objects and ground enemies that are not of the Inky or projectile type.
 */
using UnityEngine;

public class pugAggroTrigger : MonoBehaviour {

	public robotPug pug;

	void OnTriggerStay(Collider other){

		if(other.tag == "Enemy"){

			bool use = true;

			basicGroundEnemy enm = other.GetComponent<basicGroundEnemy>();

			if(enm){

				if(enm.behaviorType != aggressionType.Inky && enm.behaviorType != aggressionType.projectile){
					use = false;
				}

			}

			puzzleAnimate puzAn = other.GetComponent<puzzleAnimate>();

			if(puzAn){
				use = false;
			}

			if(use){
				pug.getAggroTarget(other.gameObject);
			}

		}

	}

}
