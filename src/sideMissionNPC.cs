/*
 * Drives an NPC that offers one side mission and reacts to its outcome. After startDelay,
 * delayGetMission picks a random mission for the NPC's location or the one named in
 * specificMission, and deactivates the NPC in some cases: when there is no manager or no mission,
 * when a random mission is already active, or when the mission's saved completed flag is set. Each
 * frame Update shows the offer or completion icon while the player is within 25 units, and a click
 * or raycast within 7 units opens sideMissionUI, which calls back into setDecision and
 * setShowingMessage. Once a mission is accepted, the NPC subscribes to the manager's static fail
 * and succeed events, filters them by its mission name, and toggles the activateOnFail and
 * activateOnSucceed objects.
 */
using UnityEngine;
using System.Collections;

public class sideMissionNPC : MonoBehaviour {

	public enum locationType{planet,station}
	public locationType location;
	public SpriteRenderer missionIcon;
	public SpriteRenderer missionCompleteIcon;

	/// <summary>
	/// Stays null until delayGetMission assigns it, and all proximity, icon and pause handling in
	/// Update is skipped while it is null.
	/// </summary>
	private sideMissionManager.sideMission curMission;
	/// <summary>
	/// True while the mission panel is open for this NPC; it blocks reopening, and while it is set
	/// Cancel or pausing closes the panel.
	/// </summary>
	private bool showingMessage;

	/// <summary>
	/// An empty value makes delayGetMission choose a random mission instead of a named one.
	/// </summary>
	public string specificMission = string.Empty;

	public float startDelay =3f;

	public GameObject spawnOnAccept;
	public Transform spawnPos;
	public GameObject[]activateOnAccept;
	public GameObject[]activateOnFail;
	public GameObject[]activateOnSucceed;
	/// <summary>
	/// Cleared by applyDisableNPC and set back to true only by MissionFailedEvent, so an accepted
	/// mission can be offered again only after it fails.
	/// </summary>
	private bool canUse = true;

	private Rewired.Player player;

	/// <summary>
	/// Makes the manager query run once per entry into the 25 unit range; it is reset on leaving
	/// the range or on failure.
	/// </summary>
	private bool checkedState;

	private enemyAnimator enemyAnim;
	/// <summary>
	/// Set only when there is no enemyAnimator, so an NPC that has one keeps re-aiming its head at
	/// the player every frame.
	/// </summary>
	private bool setTarget;

	private GameObject targetSpawn;
	/// <summary>
	/// Guards against subscribing twice to the static mission events, and tells OnDisable whether
	/// there is anything to remove.
	/// </summary>
	private bool listening;

	/// <summary>
	/// The events are static and outlive this component, so the handlers are removed here to stop
	/// them running on a disabled NPC.
	/// </summary>
	void OnDisable()
	{
		if(listening)
		{
			sideMissionManager.missionFailedEvent.RemoveListener(MissionFailedEvent);
			sideMissionManager.missionSucceededEvent.RemoveListener(MissionSucceededEvent);
		}
	}

	/// <summary>
	/// A failure puts the NPC back into its offering state: use is re-enabled, the icon check can
	/// run again, the fail objects come on and the tooltip is re-enabled.
	/// </summary>
	public void MissionFailedEvent(string missionName)
	{
		if(curMission!=null && curMission.name==missionName)
		{
			canUse = true;
			showingMessage = false;
			checkedState = false;
			setActivateFailState(true);
			
			toolTip brush = GetComponent<toolTip>();
			if(brush!=null)
			{
				brush.isDisabled=false;
			}
		}
	}

	public void MissionSucceededEvent(string missionName)
	{
		Debug.Log("SUCCEED EVENT CALLED");
		if(curMission!=null && curMission.name==missionName)
		{
			checkSucceedActivate();
		}
	}

	/// <summary>
	/// Activates every object in activateOnSucceed; it runs on the success event and also at
	/// startup when the manager already reports the mission as completed.
	/// </summary>
	private void checkSucceedActivate()
	{
		if(activateOnSucceed!=null)
		{
			if(activateOnSucceed.Length>0)
			{
				for(int i=0;i<activateOnSucceed.Length;i++)
				{
					Debug.Log("SHOULD HAVE SET TRIGGER ACTIVE");
					activateOnSucceed[i].SetActive(true);
				}
			}
		}
	}

	void Start()
	{
		transform.tag = "Untagged";
		// Both icons start hidden until the proximity check in Update decides which one to show.
		if(missionIcon)
		{
			missionIcon.enabled=false;
		}

		if(missionCompleteIcon)
		{
			missionCompleteIcon.enabled=false;
		}

		StartCoroutine(delayGetMission());
		enemyAnim = GetComponent<enemyAnimator>();
	}

	void Update()
	{
		// With an enemyAnimator present, the head target is set again each frame, which also picks
		// up the player once it exists.
		if(!setTarget)
		{
			if(enemyAnim)
			{
				if(playerControls.player)
				{
					enemyAnim.setHeadTarget(playerControls.player.transform);
				}
			}else{
				setTarget = true;
			}
		}

		if(Input.GetMouseButtonDown(0))
		{
			checkScreen();
		}

		if(player!=null)
		{
			if(player.GetButtonDown("Cancel"))
			{
				if(showingMessage)
				{
					sideMissionUI.ui.pressedClose();
				}
			}
		}else{
			// The Rewired player is fetched lazily, so Cancel is not handled on the frame it is
			// obtained.
			player = Rewired.ReInput.players.GetPlayer(0);
		}

		if(curMission!=null)
		{
			if(canUse && playerControls.player)
			{
				float dist = Vector3.Distance(transform.position,playerControls.player.transform.position);
				if(dist<25)
				{
					if(!checkedState)
					{
						// A result of 0 shows the offer icon and 2 shows the completion icon; any
						// other value leaves both icons hidden, but checkedState is still set.
						int  result = sideMissionManager.manager.currentMissionNeedsNPCCompletion(curMission.name);
						if(result == 0)
						{
							missionIcon.enabled=true;
						}else if(result == 2)
						{
							missionCompleteIcon.enabled=true;
						}
						checkedState=true;
					}
				}else{
					checkedState=false;
					missionIcon.enabled=false;
					missionCompleteIcon.enabled=false;
				}
			}

			if(showingMessage)
			{
				// Pausing closes an open panel so it does not stay on screen over the pause menu.
				if(pauseManager.IsPaused)
				{
					showingMessage=false;
					sideMissionUI.ui.pressedClose();
				}
			}
		}
	}

	/// <summary>
	/// Finds a camera from the cameraManager singleton, falling back to a lookup by hierarchy path,
	/// then casts a 100 unit ray. The 7 unit limit is measured from the camera ray's origin to the
	/// NPC, not to the hit point, and the hit collider must be this object's own collider.
	/// </summary>
	void checkScreen()
	{
		Camera cam = null;
		if(MonoBehaviourSingleton<cameraManager>.Instance != null && MonoBehaviourSingleton<cameraManager>.Instance.cam != null)
		{
			cam = MonoBehaviourSingleton<cameraManager>.Instance.cam;
		}else{
			GameObject camObj = GameObject.Find("Player/Main Camera");
			if(camObj)
			{
				cam = camObj.GetComponent<Camera>();
			}
		}
		if (cam == null) {
			Debug.LogError ("Panel manager couldn't find camera!");
			return;
		}
		
		// shoot raycast into world.
		Ray ray = cam.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast (ray.origin, ray.direction, out hit, 100f)) 
		{
			float dist = Vector3.Distance (ray.origin, transform.position);
			if(dist<7)
			{
				if(hit.collider == gameObject.GetComponent<Collider> ())
				{
					doTapEvent();
				}
			}
		}
	}

	/// <summary>
	/// Lets another caller supply a distance; it uses the same 7 unit limit as a click but does no
	/// collider check.
	/// </summary>
	public void doRaycastEvent(float dist)
	{
		if(dist<7)
		{
			doTapEvent();
		}
	}

	void doTapEvent()
	{
		if(canUse)
		{
			showMessage();
		}
	}

	/// <summary>
	/// Mission selection waits startDelay seconds (3 by default) after Start.
	/// </summary>
	IEnumerator delayGetMission()
	{
		yield return new WaitForSeconds(startDelay);

		if(specificMission==string.Empty)
		{
			chooseRandomSideMission();
		}else{
			getSpecificMission();
		}

	}

	/// <summary>
	/// A completed random mission still triggers the success objects and is still kept as
	/// curMission. An active one deactivates the NPC, although curMission is still assigned,
	/// because the null check that follows is separate.
	/// </summary>
	void chooseRandomSideMission()
	{
		if(sideMissionManager.manager)
		{
			sideMissionManager.sideMission chosenMission = sideMissionManager.manager.getRandomMission(location);

			if(chosenMission!=null && sideMissionManager.manager.isMissionCompleted(chosenMission.name))
			{
				checkSucceedActivate();
			}
			bool activeForChoice = chosenMission!=null && sideMissionManager.manager.isMissionActive(chosenMission.name);

			if(activeForChoice)
			{
				turnOffNPC();
			}

			if(chosenMission!=null)
			{
				curMission = chosenMission;
			}else{
				turnOffNPC();
			}
		}else{
			turnOffNPC();
		}
	}

	/// <summary>
	/// For a named mission that is active and needs no return visit, the NPC subscribes to the
	/// events and disables its use. In every active case the spawn and accept objects are
	/// recreated. A completed mission turns on the success objects instead.
	/// </summary>
	void getSpecificMission()
	{
		if(sideMissionManager.manager)
		{
			sideMissionManager.sideMission chosenMission = sideMissionManager.manager.getSpecificMission(specificMission);
			bool activeForChoice = chosenMission!=null && sideMissionManager.manager.isMissionActive(chosenMission.name);
			if(activeForChoice)
			{
				if(!chosenMission.requiresReturnToNPC)
				{
					if(!listening)
					{
						listening=true;

						Debug.Log("SHOULD BE LISTENING FOR COMPLETING EVENT");
						sideMissionManager.missionFailedEvent.AddListener(MissionFailedEvent);
						sideMissionManager.missionSucceededEvent.AddListener(MissionSucceededEvent);
					}
					applyDisableNPC();
				}
				checkForSpawnAndActivate();
			}else if(chosenMission!=null && sideMissionManager.manager.isMissionCompleted(chosenMission.name))
			{
				checkSucceedActivate();
			}


			if(chosenMission!=null)
			{
					curMission = chosenMission;
				// A saved completed flag above zero deactivates the NPC even after curMission is
				// assigned.
				if(saveManager.GetInt(curMission.completedPref)>0)
				{
					Debug.Log("PlayerPref was completed already, turning off NPC");
					turnOffNPC();
				}
			}else{
				Debug.Log("Mission was null, turning off NPC");
				turnOffNPC();
			}
		}else{
			Debug.Log("Side Mission manager was null, turning off NPC");
			turnOffNPC();
		}
	}

	/// <summary>
	/// The guards run in order: the panel is already open, another dialogue is active, or time
	/// scale is below 0.1. An active mission that needs no return visit only disables the NPC;
	/// otherwise the UI decides whether to show the offer, the completion screen or nothing.
	/// </summary>
	public void showMessage()
	{

		if(showingMessage)
		{
			return;
		}

		if(npcDialogue.dialogue.isDialogueActive())
		{
			return;
		}

		if(Time.timeScale<0.1f)
		{
			return;
		}

		if(curMission!=null)
		{
			bool activeForChoice = sideMissionManager.manager.isMissionActive(curMission.name);
			if(activeForChoice && !curMission.requiresReturnToNPC)
			{
				applyDisableNPC();
			}else{
				sideMissionUI.ui.showNewSideMission(curMission,this);
				showingMessage = true;
			}
		}
	}

	/// <summary>
	/// Called back by sideMissionUI. On accept, the fail objects are turned off, events are
	/// subscribed, and the NPC is either disabled or just loses its offer icon so the completion
	/// icon can still appear on return. The mission is then registered and spawned, and the tooltip
	/// is disabled. showingMessage is cleared for both answers.
	/// </summary>
	public void setDecision(bool accepted)
	{
		if(accepted)
		{
			setActivateFailState(false);
			
			if(!listening)
			{
				listening=true;
				sideMissionManager.missionFailedEvent.AddListener(MissionFailedEvent);
				sideMissionManager.missionSucceededEvent.AddListener(MissionSucceededEvent);
			}
			if(!curMission.requiresReturnToNPC)
			{
				applyDisableNPC();
			}else{
				missionIcon.enabled = false;
			}
			if(sideMissionManager.manager && curMission!=null)
			{
				sideMissionManager.manager.addNewMission(curMission);
			}

			checkForSpawnAndActivate();
			toolTip brush = GetComponent<toolTip>();
			if(brush!=null)
			{
				brush.isDisabled=true;
			}
		}


		showingMessage=false;
	}

	/// <summary>
	/// Destroys the previous spawn first, so this NPC keeps at most one spawned instance. The spawn
	/// goes at spawnPos, or at the NPC's own transform when spawnPos is unset.
	/// </summary>
	void checkForSpawnAndActivate()
	{
		if(targetSpawn)
		{
			Destroy(targetSpawn);
		}

		if(spawnOnAccept)
		{
			Vector3 spawnPosition = transform.position; Quaternion spawnRot = transform.rotation;
			if(spawnPos)
			{
				spawnPosition = spawnPos.position; spawnRot = spawnPos.rotation;
			}
			targetSpawn = (GameObject)Instantiate(spawnOnAccept,spawnPosition,spawnRot);
			if(!targetSpawn.activeInHierarchy)
			{
				targetSpawn.SetActive(true);
			}
		}
		
		if(activateOnAccept!=null)
		{
			for(int i=0;i<activateOnAccept.Length;i++)
			{
				activateOnAccept[i].SetActive(true);
			}
		}
	}

	public void applyDisableNPC()
	{
			canUse=false;
			missionIcon.enabled=false;
			missionCompleteIcon.enabled=false;
	}

	void turnOffNPC()
	{
		gameObject.SetActive(false);
	}

	public void setShowingMessage(bool state)
	{
		showingMessage = state;
	}

	/// <summary>
	/// Called with true on failure and with false on accept, so the fail objects are visible only
	/// after a failure.
	/// </summary>
	void setActivateFailState(bool state)
	{
		for(int i=0;i<activateOnFail.Length;i++)
		{
			activateOnFail[i].SetActive(state);
		}
	}

}
