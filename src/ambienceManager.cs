/*
 * On enable, turns the ambience objects, stars, moon and clouds on or off depending on whether the
 * active scene is listed in noAmbienceScenes. setCloudState lets other code toggle the clouds
 * later, but only while ambience is allowed.
 */
using UnityEngine;

public class ambienceManager : MonoBehaviour {
	public GameObject[] ambienceObjects;
	public GameObject stars;
	public GameObject moon;
	public GameObject clouds;
	public string[] noAmbienceScenes = {"genStation", "chapter4-2", "chapter6-2", "chapter3-3"};

	private bool canChangeClouds = true;

	void OnEnable(){
		bool state = true;
		// Setting i to the array length ends the loop after the first matching scene name.
		for (int i = 0; i < noAmbienceScenes.Length; i++){
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == noAmbienceScenes[i]){
				state = false;
				i = noAmbienceScenes.Length;
			}
		}

		setAmbienceState(state);
	}

	void setAmbienceState(bool state){
		// Stored so that setCloudState cannot bring clouds back in a scene where ambience was
		// turned off.
		canChangeClouds = state;
		for (int i = 0; i < ambienceObjects.Length; i++){
			ambienceObjects[i].SetActive(state);
		}

		if (state){
			// A timeOfDay of 3 shows the stars and moon and leaves the clouds as they were. Any
			// other value hides the stars and moon and shows the clouds.
			if (atmosphereManager.timeOfDay == 3){
				stars.SetActive(true);
				moon.SetActive(true);
			}
			else {
				stars.SetActive(false);
				moon.SetActive(false);
				clouds.SetActive(true);
			}
		}
		else {
			clouds.SetActive(false);
		}
	}

	public void setCloudState(bool state){
		if (canChangeClouds){
			clouds.SetActive(state);
		}
	}
}
