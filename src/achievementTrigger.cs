using System;
using UnityEngine;

/// <summary>
/// Reports its achievement and marks itself used the first time the selected event fires. Later
/// events of that type do nothing.
/// </summary>
public class achievementTrigger : MonoBehaviour {

	[System.Serializable] public enum triggerTypes{
		onEnable,
		onDisable,
		onEnter,
		onExit
	}
	public triggerTypes triggerType;
	public achievements.AchievementID id;
	private bool used;

	void OnEnable(){
		if (triggerType == triggerTypes.onEnable){
			doActivate();
		}
	}

	void OnDisable(){
		if (triggerType == triggerTypes.onDisable){
			doActivate();
		}
	}

	/// <summary>
	/// Any collider counts here; the tag is not checked.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if (triggerType == triggerTypes.onEnter){
			doActivate();
		}
	}

	void OnTriggerExit(Collider other){
		if (triggerType == triggerTypes.onExit){
			doActivate();
		}
	}

	private void doActivate(){
		if (!used){
			used = true;
			achievements.UpdateAchievementStatus(id, 1);
		}
	}
}
