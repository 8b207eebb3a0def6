/*
 * Runs the death screen: it fades in, reads the saved checkpoint scene and, after three seconds,
 * offers starmap and checkpoint buttons when a checkpoint exists. With no checkpoint, sceneToLoad
 * is starmap, and a click or a release of Jump, Cancel or Action reloads it directly. Either path
 * fades out and loads sceneToLoad, and the reloading flag blocks a second load.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class deathSceneManager : MonoBehaviour {
	public GameObject starmapButton;
	public GameObject checkpointButton;

	bool reloading = false;
	Rewired.Player player;
	bool showingMenu = false;

	string sceneToLoad = string.Empty;
	void Start(){
		if (faderManager.fader != null) {
			faderManager.fader.doFadeIn ();
		}
		if (ReInput.isReady) {
			player = ReInput.players.GetPlayer (0);
		}
		string checkScene = saveManager.GetString ("checkpointScene");
		Debug.LogError (checkScene);
		if (checkScene != string.Empty && checkScene != null) {
			sceneToLoad = checkScene;
		} else {
			sceneToLoad = "starmap";
		}
		StartCoroutine (delayMenu ());
		if (weatherManager.weatherSys != null) {
			weatherManager.weatherSys.turnOffWeather ();
		}
	}

	IEnumerator delayMenu(){
		yield return new WaitForSeconds (3f);
		if (showingMenu == false) {
			checkForMenu (false);
		}
	}
	/// <summary>
	/// doReload is false on the timed call, so with no checkpoint nothing happens until input
	/// arrives.
	/// </summary>
	void checkForMenu (bool doReload){
		if (sceneToLoad != "starmap") {
			showMenu ();
		} else if (doReload) {
			StartCoroutine (startReload ());
		}
	}

	void showMenu(){
		showingMenu = true;
		setButtonState (true);
	}

	void Update(){
		if (showingMenu == false && reloading == false) {
			if (Input.GetMouseButtonUp (0)) {
				checkForMenu (true);
			}
			if (player != null) {
				if (player.GetButtonUp ("Jump") || player.GetButtonUp ("Cancel") || player.GetButtonUp ("Action")) {
					checkForMenu (true);
				}
			}
		}
	}

	IEnumerator startReload(){
		reloading = true;
		// The two-second wait lets the fade finish; without a fader, the scene loads at once.
		if (faderManager.fader != null) {
			faderManager.fader.doFadeOut ();
			yield return new WaitForSeconds (2f);
		}
		SceneManager.LoadScene (sceneToLoad);
	}

	public void choseStarmap(){
		if (reloading == false) {
			setButtonState (false);
			sfxManager.sfx.PlayOneShotName ("uiConfirm");
			sceneToLoad = "starmap";
			StartCoroutine (startReload ());
		}
	}
	public void choseCheckpoint(){
		if (reloading == false) {
			setButtonState (false);
			sfxManager.sfx.PlayOneShotName ("uiConfirm");
			StartCoroutine (startReload ());
		}
	}

	void setButtonState(bool state){
		starmapButton.SetActive (state);
		checkpointButton.SetActive (state);
		// In the training scene, only the checkpoint button is offered.
		if (sceneToLoad == "training") {
			starmapButton.SetActive (false);
		}
	}
}
