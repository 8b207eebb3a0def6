using UnityEngine;

/// <summary>
/// Advances mission progress by id on a tagged trigger entry or a puzzle event, and only once.
/// </summary>
public class questTrigger : MonoBehaviour {

	public string progressId;
	
	[System.Serializable]
	public enum triggerTypes{puzzleEvent, onTriggerEnter};
	
	public triggerTypes triggerType;

	public GameObject disableNoMission;
	public GameObject activateOnComplete;
	
	private bool used = false;

	public bool showNotification = true;
	public string notifyMessage = "Action Complete";

	public string triggerTag = "Player";

	// Use this for initialization
	void Start () {

		if(sideMissionManager.manager){
			bool check = sideMissionManager.manager.isMissionActiveById(progressId);
			
			//mission not active, disable object since it doesnt belong
			if(!check){
				if(disableNoMission){
					disableNoMission.SetActive(false);
				}
			}
		}

	}
	
	void OnTriggerEnter(Collider other){
		
		if(other.tag == triggerTag){
			if(triggerType == triggerTypes.onTriggerEnter){
				doEvent();
			}
		}
		
	}

	public void callEvent(){
		if(triggerType == triggerTypes.puzzleEvent){
			doEvent();
		}
	}
	
	void doEvent(){
		//on enter, complete the quest, active othe stuff that was needed
		Debug.Log("QUEST TRIGGER EVENT CALLED", gameObject);

		if(sideMissionManager.manager){
			// Returns before setting used, so an inactive mission does not use up the trigger.
			if(!sideMissionManager.manager.isMissionActiveById(progressId)){
				//if mission isn't active, don't attempt to do anything
				return;
			}
		}

		if(!used){

			used = true;

			bool done = false;

			if(sideMissionManager.manager){
				done = sideMissionManager.manager.updateMissionProgressWithCompleteCheck(progressId);
			}

			// Notifies only for partial progress; on completion activateOnComplete is turned on
			// instead.
			if(!done){
				//mission not complete yet
				if(showNotification){
					notificationManager.notify.showNotification(notifyMessage, 1.5f);
				}
			}else{
				//mission completed, do extra stuff
				if(activateOnComplete){
					activateOnComplete.SetActive(true);
				}
			}
		}
		
	}
}
