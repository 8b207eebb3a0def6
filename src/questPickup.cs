/*
 * Collectible for a side mission. It deactivates itself at start when its mission is not active,
 * and otherwise checks every 0.1 s whether the player is within 2 units. On pickup it advances the
 * mission's progress, may show a "+1" notification, spawns a break effect and deactivates.
 */
using UnityEngine;

public class questPickup : MonoBehaviour {

	public string progressId;
	public string itemName;
	public GameObject breakParticle;

	private bool pickedUp = false;
	private float counter = 0;
	public bool showNotification = true;

	// Use this for initialization
	void Start () {

		if(sideMissionManager.manager){
			bool check = sideMissionManager.manager.isMissionActiveById(progressId);
			
			//mission not active, disable object since it doesnt belong
			if(!check){
				gameObject.SetActive(false);
			}
		}
		
	}

	void FixedUpdate () {

		if(!pickedUp){
			//check to see if we are close to the player
			counter += Time.fixedDeltaTime;

			if(counter >= 0.1f){
				checkPlayer();
				counter = 0;
			}
		}
	
	}

	void checkPlayer(){

		if(!pickedUp){
			if(playerControls.player != null){
				if(Vector3.Distance(transform.position,
				                    playerControls.player.transform.position) < 2){
					// Set before doPickup, so progress is counted only once.
					pickedUp = true;
					doPickup();
				}
			}
		}

	}

	void doPickup(){

		bool done = false;
		
		if(sideMissionManager.manager){
			done = sideMissionManager.manager.updateMissionProgressWithCompleteCheck(progressId);
		}

		// The "+1" notice appears only when the progress call returns false.
		if(!done){
			if(showNotification){
				notificationManager.notify.showNotification("+1 " + itemName, 1.5f);
			}
		}
		
		if(breakParticle){
			Instantiate(breakParticle, transform.position,
			            Quaternion.Euler(0,0,0));
		}
		
		gameObject.SetActive(false);

	}
}
