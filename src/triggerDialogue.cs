using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MPAudio;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

// Can be used to trigger dialogue with an associated sound and UI.
public class triggerDialogue : MonoBehaviour {

	// Holds whether or not all of the trigger dialogue has been activated.
	private bool used = false;
	/// <summary>
	/// Never set here; only the component's enabled flag is checked before playing dialogue.
	/// </summary>
	private bool disabled = false;
	private float timeWaitedForFaceManager;

	// Public Variables
	[SerializeField]
	private UnityEvent m_TriggerWithDialogue;

	[Header("Requires isKinematic Rigidbody and Trigger Collider.")]
	public string targetTag = "Player"; // Can be your parent tag for passengers!

	public bool oneTimeUse = true;
	public bool canTriggerWhenInVehicle = true;
	private bool canUse = true;
	/// <summary>
	/// Counted from when the face wait ends; time already spent waiting for faces is subtracted, so
	/// 3 seconds minus 2.5 waited leaves a 0.5 second delay.
	/// </summary>
	public float delayBeforeStart;
	public bool delayBasedOnAudio;
	public dialogueClass[] dialogue;
	public dialogueClass[] keyboardDialogue;
	public dialogueClass[] controllerDialogue;
	public bool checkControllerType;
	public bool delayAbilityToUse;
	public bool disableFromStory;
	public int storyId;

	private Coroutine startDialogueCoroutine;

	// Use this for initialization
	IEnumerator Start()
	{
		// Delays whether you can use the trigger or not.
		canUse = false;
		// Delaying by one second keeps triggers that the player overlaps at spawn from firing
		// straight away.
		if(delayAbilityToUse == true)
		{
			StartCoroutine(delayUse());
		}
		else
		{
			canUse = true;
		}
		yield break;
	}

	IEnumerator delayUse()
	{
		yield return new WaitForSeconds(1f);
		canUse = true;
	}

	public void triggeredDialogue()
	{
		if (!enabled)
		{
			return;
		}

		// Trigger event for those that would like to listen and take action.
		try
		{
			if (m_TriggerWithDialogue != null)
				m_TriggerWithDialogue.Invoke();
		}
		catch (System.Exception _Exception)
		{
			Debug.LogError("Exception triggering event with dialogue [" + _Exception + "]", this);
		}

		// With checkControllerType off, or an unmatched type, the plain dialogue array is used;
		// the chosen array must not be null.
		dialogueClass[] tempArray = dialogue;

		if (checkControllerType)
		{
			if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard)
			{
				tempArray = keyboardDialogue;
			}
			if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller)
			{
				tempArray = controllerDialogue;
			}
			if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.none)
			{
				tempArray = dialogue;
			}
		}

		// Loops through all of the dialogue entries.
		for (int i = 0; i < tempArray.Length; i++)
		{
			float time = 0.0f;
			if(delayBasedOnAudio == true)
			{
				if (tempArray[i].dialogueSound != null)
				{
					time = tempArray[i].dialogueSound.length;
					// Half a second is added after the clip, so a 2 second clip stays up for 2.5
					// seconds; a missing clip falls back to 3 seconds.
					time = time + 0.5f;
				}
				else
				{
					Debug.LogError("No audio in slot to determine time based on audio for ''" + tempArray[i].text + "''!");
					time = 3f;
				}
			}
			else
			{
				time = tempArray[i].timeOnScreen;
			}

			// Lets the player see the tutorial UI in the GUI.
			if (tempArray[i].finishTarget == null)
			{
				// All entries are handed over in one pass; ordering and timing between lines are
				// left to npcDialogue.
				npcDialogue.dialogue.showDialogue(tempArray[i].avatar, tempArray[i].name, tempArray[i].text, time, tempArray[i].dialogueSound);
			}
			else
			{
				npcDialogue.dialogue.showDialogueWithFinishCheck(tempArray[i].avatar, tempArray[i].name, tempArray[i].text, time, tempArray[i].dialogueSound, tempArray[i].finishTarget);
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (canUse == false)
		{
			return;
		}

		if (other.tag == targetTag)
		{
			startDialogueWhenFaceCamReady();
		}
		else
		{
			if (canTriggerWhenInVehicle)
			{
				basicVehicle vehicle = other.gameObject.GetComponent<basicVehicle>();
				if ((vehicle != null) && vehicle.IsPlayerInVehicle)
				{
					startDialogueWhenFaceCamReady();
				}
			}
		}
	}

	private void startDialogue()
	{
		if (oneTimeUse == true)
		{
			if (used == true)
			{
				return;
			}
			// Marked used before any delay, so a second entry during the delay cannot queue the
			// dialogue again.
			used = true;
		}

		if (delayBeforeStart - timeWaitedForFaceManager > 0f)
		{
			StartCoroutine(delayTrigger());
		}
		else
		{
			triggeredDialogue();
		}
	}

	public void forceStartDialogue()
	{
		startDialogue();
	}

	IEnumerator delayTrigger()
	{
		yield return new WaitForSeconds(delayBeforeStart - timeWaitedForFaceManager);
		triggeredDialogue();
	}

	#region Wait for Face Check
	private void startDialogueWhenFaceCamReady()
	{
		// Only one face wait runs at a time; the handle is cleared when the wait ends, so later
		// entries start a new wait.
		if (startDialogueCoroutine == null)
		{
			startDialogueCoroutine = StartCoroutine(startDialogueWhenFaceCamReadyRoutine());
		}
	}

	private IEnumerator startDialogueWhenFaceCamReadyRoutine()
	{
		timeWaitedForFaceManager = 0f;
		// Proceeds anyway after about 2.5 seconds of scaled time, so dialogue still plays if faces
		// never become ready.
		while ((faceManager.faces == false) && (timeWaitedForFaceManager < 2.5f)) // Timeoute at ~2.5 seconds exact.
		{
			timeWaitedForFaceManager = timeWaitedForFaceManager + Time.deltaTime;
			yield return null;
		}
		startDialogueCoroutine = null;
		startDialogue();
	}
	#endregion



	[System.Serializable]
	public class dialogueClass
	{
		public string name;
		public string text;
		public RenderTexture avatar;
		public float timeOnScreen;
		public AudioClip dialogueSound;
		public GameObject finishTarget;
		public bool changeOnConsole;
		public string consoleText;
	}
}
