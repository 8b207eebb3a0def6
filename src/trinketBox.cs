/*
 * Spawns one randomly chosen trinket prefab when callEvent runs and saves a per-scene flag that
 * the box was opened; on later loads Start hides the box's parent. The save key is the scene name
 * plus "trinketBox", so every box in a scene shares one flag. Scenes whose name contains "gen"
 * skip the check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class trinketBox : MonoBehaviour{
public trinket[] trinkets;

private bool canUse = true;

	void Start(){

		string myScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;

		if (myScene.Contains ("gen")) {
			return;
		}

		int hasOpened = saveManager.GetInt (myScene+  "trinketBox");

		if (hasOpened > 0) {
			canUse = false;

			if (transform.parent) {
				transform.parent.gameObject.SetActive (false);
			}

		}
	
	}

	void callEvent(){
		if (canUse) {
			canUse = false;
			// The integer range excludes trinkets.Length, so the index is valid whenever the array
			// is non-empty.
			int randomInt = Random.Range (0, trinkets.Length);

			Instantiate (trinkets [randomInt].trinketObject, transform.position + trinkets [randomInt].offset, Quaternion.Euler(trinkets [randomInt].rotation));

			string myScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;
			saveManager.SetInt (myScene +  "trinketBox", 1);

		}

	}

	[System.Serializable]
	public class trinket{
			public GameObject trinketObject;
			public Vector3 rotation;
			public Vector3 offset;

	}

}
