/*
 * Saves and restores story checkpoints. On Start it compares its ids with the saved checkpoint: a
 * match moves the player here, and a checkpoint that lies behind turns itself off. Checkpoints
 * from earlier stories use a separate replay counter. Entering the trigger later saves this
 * checkpoint. A restore replays this checkpoint's object changes and those of the listed previous
 * checkpoints, then sets the elevator states and the weather.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class checkpointTrigger : MonoBehaviour
{
	public int storyId;
	public int checkpointId;
	public bool requireSpecificOrder;
	public weatherTrigger callWeatherTrigger;
	public Transform targetPosition;
	public Vector3 playerRotation = Vector3.zero;
	public bool useBroadcastMessage;

	public GameObject[] activatePuzzle;
	public GameObject[] disable;
	public GameObject[] enable;
	public GameObject[] previousCheckpoints;
	public elevatorStates[] elevators;

	[System.Serializable]
	public enum trigger
	{
		on,
		off
	}

	[System.Serializable]
	public class elevatorStates
	{
		public elevatorPlatform script;
		public int setTo;
	}

	bool doingReplay;
	bool enterable;
	bool canUse = true;

	void Start()
	{
		// Nothing runs in the training scene, and because enterable never becomes true, the
		// trigger never saves there.
		if (SceneManager.GetActiveScene().name == "training") return;

		StartCoroutine(delayEnterable());

		// For example, with saved checkpointId 2, checkpoint 2 moves the player here, 0 and 1 are
		// turned off, and 3 stays usable.
		if (storyId == storyManager.storyId)
		{
			if (checkpointId == saveManager.GetInt("checkpointId"))
			{
				StartCoroutine(movePlayerToCheckpoint());
			}
			else if (checkpointId < saveManager.GetInt("checkpointId"))
			{
				canUse = false;
			}
		}
		else
		{
			// A checkpoint from a later story leaves doingReplay false, so OnTriggerEnter never
			// saves it.
			if (storyId < storyManager.storyId)
			{
				doingReplay = true;
			}

			if (checkpointId == saveManager.GetInt("replayCheckpointId"))
			{
				StartCoroutine(movePlayerToCheckpoint());
			}
			else if (checkpointId < saveManager.GetInt("replayCheckpointId"))
			{
				canUse = false;
			}
		}
	}

	IEnumerator delayEnterable()
	{
		// Entries in the first 2 s are ignored, so a player placed inside the trigger on load does
		// not save again straight away.
		yield return new WaitForSeconds(2f);

		enterable = true;
	}

	void OnTriggerEnter(Collider other)
	{
		string targetCheckpoint = "checkpointId";

		if (doingReplay)
		{
			targetCheckpoint = "replayCheckpointId";
		}

		if (canUse && enterable)
		{
			if (other.tag == "Player")
			{
				Debug.Log("Player entered checkpoint!");

				if (storyId == storyManager.storyId || doingReplay)
				{
					// With requireSpecificOrder, the saved id must be exactly one below this one;
					// a saved 2 lets only checkpoint 3 save. Without it, order is not checked.
					if (saveManager.GetInt(targetCheckpoint) == checkpointId - 1 || !requireSpecificOrder)
					{
						// Save checkpoint
						saveManager.SetString("checkpointScene", SceneManager.GetActiveScene().name);
						// Story saves and replay saves write the same checkpointScene key; only
						// the id key differs.
						saveManager.SetInt(targetCheckpoint, checkpointId);

						// Allows one save per scene load.
						canUse = false;

						// Show notification
						notificationManager.notify.showNotification("Saved checkpoint.", 1.5f, null, false);

						// Save current player ammo
						if (playerControls.player)
						{
							playerControls.player.GetComponent<playerWeapons>().saveCheckpointAmmo();
						}
					}
				}
			}
		}
	}

	IEnumerator movePlayerToCheckpoint()
	{
		Debug.Log("MOVED PLAYER TO CHECKPOINT");

		yield return new WaitForEndOfFrame();

		// Forget pod position
		podManager.pod.checkpointOverride();

		if (playerControls.player)
		{
			// Set player position if target transform is not present
			if (!targetPosition)
			{
				playerControls.player.transform.position = this.transform.position;
			}
			else
			{
				playerControls.player.transform.position = targetPosition.position;
			}

			// Set player rotation
			playerControls.player.transform.rotation = Quaternion.Euler(playerRotation);

			// Allow players to move again
			playerControls.player.GetComponent<playerControls>().playerCanMove(true);

			// Unholster gun
			playerControls.player.GetComponent<playerWeapons>().unholsterWeapon();
			playerControls.player.GetComponent<playerWeapons>().loadCheckpointAmmo();
		}

		// Store current scene
		saveManager.SetString("checkpointScene", SceneManager.GetActiveScene().name);

		canUse = false;

		// Manage this checkpoints content
		manageCheckpointContent();

		// Call other checkpoints to check their values
		callOtherCheckpoints();

		// Set elevator to their correct position
		manageElevators();

		// Weather is checked 0.25 s after the rest of the restore.
		StartCoroutine(checkWeather());
	}

	/// <summary>
	/// Public so that later checkpoints can replay these changes on restore. Events go out first,
	/// then disables, then enables, so an object in both lists ends up active.
	/// </summary>
	public void manageCheckpointContent()
	{
		// Activate
		if (activatePuzzle.Length > 0)
		{
			for (int i = 0; i < activatePuzzle.Length; i++)
			{
				if (!useBroadcastMessage)
				{
					activatePuzzle[i].SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					activatePuzzle[i].BroadcastMessage("callEvent", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// Disable
		if (disable.Length > 0)
		{
			for (int i = 0; i < disable.Length; i++)
			{
				disable[i].SetActive(false);
			}
		}

		// Enable
		if (enable.Length > 0)
		{
			for (int i = 0; i < enable.Length; i++)
			{
				enable[i].SetActive(true);
			}
		}
	}

	void manageElevators()
	{
		if (elevators.Length > 0)
		{
			for (int i = 0; i < elevators.Length; i++)
			{
				// forceToState puts each listed elevator straight into its setTo state.
				elevators[i].script.forceToState(elevators[i].setTo);
			}
		}
	}

	/// <summary>
	/// Only the object changes of previous checkpoints are replayed, not their elevators or
	/// weather. Null entries and objects without a checkpointTrigger are skipped.
	/// </summary>
	void callOtherCheckpoints()
	{
		if (previousCheckpoints.Length > 0)
		{
			for (int i = 0; i < previousCheckpoints.Length; i++)
			{
				if (previousCheckpoints[i] != null)
				{
					checkpointTrigger potentialCheckpoint = previousCheckpoints[i].GetComponent<checkpointTrigger>();

					if (potentialCheckpoint != null)
					{
						previousCheckpoints[i].GetComponent<checkpointTrigger>().manageCheckpointContent();
					}
				}
			}
		}
	}

	IEnumerator checkWeather()
	{
		yield return new WaitForSeconds(0.25f);

		if (callWeatherTrigger)
		{
			callWeatherTrigger.checkWeather();
		}
	}
}
