/*
 * Each physics step checks whether every allObjects entry is gone (an empty array counts at once),
 * then tells targetActivate to callEvent, activates each setActive object and disables itself.
 */
using UnityEngine;

public class nullTrigger : MonoBehaviour {

	public GameObject[] allObjects;
	public GameObject targetActivate;
	public GameObject[] setActive;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		checkNulls();

	}

	void checkNulls(){
		bool isNull = true;

		for(int x = 0;x<allObjects.Length;x++){
			if(allObjects[x] != null){
				isNull = false;
			}
		}
					
		if(isNull){
			targetActivate.SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
			if(setActive != null && setActive.Length > 0){
				for(int i = 0;i<setActive.Length;i++){
					setActive[i].SetActive(true);
				}
			}
			this.enabled = false;
		}
	}
	
}
