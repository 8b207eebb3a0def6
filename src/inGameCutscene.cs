/*
 * Plays an in-game cutscene once, either from Start or when the player, or a vehicle carrying the
 * player, enters its trigger. It does nothing if the story has moved past this planet load's story
 * point. After delayBeforeStart it either disables itself and the cutscene when a checkpoint is
 * saved, or freezes the player, removes puggles, tells the manager to start and restores movement
 * after cutsceneDelay.
 */
using UnityEngine;
using System.Collections;

public class inGameCutscene : MonoBehaviour {

	public GameObject cutsceneManager;

	public float delayBeforeStart = 0;

	public bool disableForCheckpoint = false;

	public bool activateOnEnable = false;

	public float cutsceneDelay = 10;
	public bool canTriggerWhenInVehicle = true;

	private bool activated = false;

	private bool lockedByStory = false;

	// Use this for initialization
	void Start () {

		// Checked only at Start; a current story id of 5 against a load id of 3 locks the trigger
		// for good.
		if ( staticPlanetLoad.load != null && storyManager.storyId > staticPlanetLoad.load.storyId ) {
			lockedByStory = true;
		}

		if ( activateOnEnable && ! lockedByStory ) {

			doActivation ( playerControls.player );

		}
	}

	void OnTriggerEnter ( Collider other ) {

		if ( ! lockedByStory ) {

			if ( other.tag == "Player" ) {		
				doActivation ( other.gameObject );
			} else if ( canTriggerWhenInVehicle ) {
				basicVehicle veh = other.gameObject.GetComponent<basicVehicle> ();

				// The activated check stops a later vehicle entry from ejecting the player again;
				// on-foot entries rely on the check in doActivation.
				if ( veh != null && veh.IsPlayerInVehicle && ! activated ) {
					playerControls.player.GetComponent<playerControls> ().fastExitVehicle ();
					
					// The player is pulled out of the vehicle first, so the freeze message below
					// reaches the player object.
					doActivation ( playerControls.player );
				}
			}
		}

	}

	private void doActivation ( GameObject other ) {
		if ( ! activated ) {

			// Set before the coroutine starts, so repeated triggers during delayBeforeStart do
			// nothing.
			activated = true;

			if ( other ) {
				StartCoroutine ( doCutscene ( other.gameObject ) );
			}else{
				StartCoroutine ( doCutscene ( null ) );
			}
		}
	}

	private IEnumerator doCutscene ( GameObject other ) {
		yield return new WaitForSeconds ( delayBeforeStart );

		// Any saved checkpoint id above 0 disables both this trigger and the cutscene manager
		// instead of playing.
		if ( disableForCheckpoint && saveManager.GetInt ( "checkpointId" ) > 0 ) {
			activateOnEnable = false;
			gameObject.SetActive ( false );
			cutsceneManager.SetActive ( false );
			yield break;
		}

		if ( other ) {
			other.BroadcastMessage ( "playerCanMove", false, SendMessageOptions.DontRequireReceiver );
		}

		playerControls.player.GetComponent<playerWeapons> ().removePuggles ();

		cutsceneManager.SendMessage ( "startCutscene", SendMessageOptions.DontRequireReceiver );

		// The player stays frozen for cutsceneDelay plus two end-of-frame waits.
		yield return new WaitForEndOfFrame ();

		yield return new WaitForSeconds ( cutsceneDelay );

		yield return new WaitForEndOfFrame ();

		if ( other ) {
			other.BroadcastMessage ( "playerCanMove", true, SendMessageOptions.DontRequireReceiver );
		}
	}
}
