using UnityEngine;

public class missileAggro : MonoBehaviour {

	public bulletManager bScript;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Each enemy entering the trigger is handed to the bullet as a homing target.
	/// </summary>
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Enemy") {
			bScript.getHomingTarget (other.gameObject);
		}
	}

}
