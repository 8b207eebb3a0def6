/*
 * Fails a named side mission when its chosen trigger fires: on enable, on enter or exit by a
 * collider with triggerTag, or through a callEvent message. The mission is removed, a notification
 * and sound play, and missionFailedEvent is raised.
 */
using UnityEngine;

public class questFailTrigger : MonoBehaviour {
	
	[System.Serializable]
	public enum triggerTypes{onEnable, onEnter, onExit, puzzleEvent};
	
	public triggerTypes triggerType;
	
	public string missionName = string.Empty;
	
	public string triggerTag = "Blue";
	
	private bool used = false;
	
	void OnEnable(){
		
		if(triggerType == triggerTypes.onEnable){
			doEvent();
		}
		
	}
	
	void OnTriggerEnter(Collider other){
		
		if(triggerType == triggerTypes.onEnter && other.tag == triggerTag){
			doEvent();
		}
		
	}
	
	void OnTriggerExit(Collider other){
		
		if(triggerType == triggerTypes.onExit && other.tag == triggerTag){
			doEvent();
		}
		
	}
	
	public void callEvent(){
		if(triggerType == triggerTypes.puzzleEvent){
			doEvent();
		}
	}
	
	void doEvent(){
		//fail the quest if it is active
		if(!used){

			if(sideMissionManager.manager){
				if(sideMissionManager.manager.isMissionActive(missionName)){
				
					sideMissionManager.manager.removeSavedMission(missionName);

					notificationManager.notify.showNotification("Mission Failed: " + missionName, 1.5f);

					//fire missionFailedEvent
					sideMissionManager.missionFailedEvent.Invoke(missionName);
					
					sfxManager.sfx.PlayOneShotName("uiPositive");
					// Set only after an active mission has actually failed, so firing while the
					// mission is inactive leaves the trigger ready for later.
					used = true;
				}
			}
			
		}
		
	}
	
}
