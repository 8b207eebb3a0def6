/*
 * Sets each object in one list active and each object in another list inactive when a collider
 * with the chosen tag enters or exits this trigger, depending on triggerType. It can fire again on
 * every matching enter or exit.
 */
using UnityEngine;

public class activateOnTrigger : MonoBehaviour {
	[System.Serializable] public enum tt{
		onEnter,
		onExit
	}
	public tt triggerType;
	public string triggerTag = "Player";
	public GameObject[] activateWhenTriggered;
	public GameObject[] deactivateWhenTriggered;

	void OnTriggerEnter (Collider other) {
		if (triggerType == tt.onEnter){
			// The tag is compared by string equality, so colliders with any other tag are ignored.
			if (other.tag == triggerTag){
				checkActivations();
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (triggerType == tt.onExit){
			if (other.tag == triggerTag){
				checkActivations();
			}
		}
	}

	/// <summary>
	/// Activation runs before deactivation, so an object listed in both arrays ends up inactive.
	/// Null slots are skipped.
	/// </summary>
	void checkActivations(){
		if(activateWhenTriggered.Length > 0)
		{
			for (int i = 0; i < activateWhenTriggered.Length; i++)
			{
				if (activateWhenTriggered[i] != null)
				{
					activateWhenTriggered[i].SetActive(true);
				}
			}
		}
		if (deactivateWhenTriggered.Length > 0)
		{
			for (int i = 0; i < deactivateWhenTriggered.Length; i++)
			{
				if (deactivateWhenTriggered[i] != null)
				{
					deactivateWhenTriggered[i].SetActive(false);
				}
			}
		}
	}
}
