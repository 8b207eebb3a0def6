/*
 * Builds a mission log from story missions, one recommended task, saved side missions and
 * completed side missions, and puts them into one array. It shows that array a page at a time in a
 * fixed set of message boxes and fills a detail panel for the chosen box. Enabling the board waits
 * to the end of the frame, then rebuilds the list, selects box 0, sets the arrows and hides the
 * starmap dashboard. Paging reassigns box contents through updateBoxes, while pressedBox,
 * clickedShowMap and clickedAbandon act on the box index kept in curPanel. Arrow focus changes are
 * deferred to Update through the delayCheck fields.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class messagesBoard : MonoBehaviour {

	public Text panelTitle;
	public Text panelDescription;
	public Text panelLocation;

	public Text storyProgress;

	/// <summary>
	/// Candidate recommended tasks; refreshMissions offers only the first one whose requiredPref
	/// save value is 0.
	/// </summary>
	public recommend[] recommended;
	/// <summary>
	/// Fixed box slots reused for every page; updateBoxes reassigns each box's currentMission.
	/// </summary>
	public messageBox[] boxes;

	/// <summary>
	/// Indexed by kind in updateBoxes: 0 current story mission, 1 side mission, 2 recommended task,
	/// 3 completed.
	/// </summary>
	public Sprite[] icons;

	public GameObject upArrow;
	public GameObject downArrow;

	public GameObject genBottom;
	public GameObject starmapBottom;
	public GameObject abandonBottom;

	/// <summary>
	/// Display-ordered list built by refreshMissions; it stays null until the first refresh that
	/// finds a story manager, which the arrow methods check for.
	/// </summary>
	private mission[] missions;

	/// <summary>
	/// Zero-based page; box i shows missions[i + curPage * 4].
	/// </summary>
	private int curPage;

	/// <summary>
	/// Box index last passed to updatePanel; clickedShowMap and clickedAbandon read this box's
	/// mission.
	/// </summary>
	private int curPanel;

	/// <summary>
	/// Set by an arrow press, so only updates driven by a press schedule a focus change and
	/// refreshes do not.
	/// </summary>
	private bool checkArrows;
	/// <summary>
	/// delayCheck, delayCounter and delayType carry a pending button focus from updateArrows to
	/// doArrowCheck in Update; delayType is "up" or "down".
	/// </summary>
	private bool delayCheck;
	private float delayCounter;
	private string delayType;

	public Color missionColor;
	public Color sideMissionColor;
	public Color recommendedColor;
	public Color completedColor;

	public Button upArrowButton;
	public Button downArrowButton;

	[System.Serializable]
	public class messageBox {
		public Text title;
		public Text description;
		public Image[] lines;
		public Image icon;
		public Button button;
		/// <summary>
		/// Null when the box has nothing on the current page; updateBoxes then hides the box and
		/// updatePanel clears the panel.
		/// </summary>
		internal mission currentMission;
	}

	[System.Serializable]
	public class mission {
		public string title;
		public string description;
		public string planetName;
		public string systemName;
		public bool storyMission;
		/// <summary>
		/// Set only by refreshMissions for saved or completed side missions; as an internal field
		/// it is not serialized by Unity.
		/// </summary>
		internal bool sideMission;
		public bool completed;
		public starmapManager.IntVector2 mapPos;
		/// <summary>
		/// Stays -1 except on the current story mission; updatePanel appends saved story update
		/// text only when it is above -1.
		/// </summary>
		public int storyId = -1;
	}

	[System.Serializable]
	public class recommend {
		public string title;
		public string description;
		public string systemName;
		/// <summary>
		/// Save key whose integer must still be 0 for this task to be offered.
		/// </summary>
		public string requiredPref;
	}

	// Use this for initialization
	void Start () {
	}

	void OnEnable () {
		StartCoroutine (OnEnableDelayed ());
	}

	/// <summary>
	/// Defers the rebuild to the end of the frame in which the board was enabled;
	/// setBoardState(true) then rebuilds the list once more and hides the dashboard.
	/// </summary>
	IEnumerator OnEnableDelayed () {
		yield return new WaitForEndOfFrame ();
		refreshMissions ();
		updatePanel (0);
		updateArrows ();
		setBoardState (true);
		getStoryProgress ();
	}

	void getStoryProgress () {
		if (storyManager.story == null) {
			Debug.LogError ("Cannot get story progress because storyManager.story is null.");
			return;
		}
		// Whole percentages print without decimals and others with one: 50 gives "Story Progress:
		// 50%", 12.5 gives "Story Progress: 12.5%", and 33.333 gives 33.3%.
		float progReadOut = storyManager.story.getStoryProgress ();
		float reMod = progReadOut % 1;
		string readOut = string.Empty;
		if (reMod == 0) {
			readOut = "Story Progress: " + progReadOut.ToString ("0") + "%";
		} else {
			readOut = "Story Progress: " + progReadOut.ToString ("0.0") + "%";
		}
		storyProgress.text = readOut;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Unscaled time keeps the deferred focus change working when timeScale is 0; it fires on
		// the first Update in which unscaled time has advanced.
		if (delayCheck) {
			delayCounter += Time.unscaledDeltaTime;
			if (delayCounter > 0) {
				doArrowCheck ();
			}
		}

	}

	public void doUpArrow () {
		checkArrows = true;
		// Page 0 is the top; a press there only sets checkArrows, and the next updateArrows call
		// consumes it.
		if (curPage > 0) {
			curPage -= 1;
			updateBoxes ();
			updateArrows ();
			sfxManager.sfx.PlayOneShotName ("uiUpArrow");
		}
	}

	public void doDownArrow () {
		checkArrows = true;
		if (missions == null) {
			return;
		}
		int perPage = boxes.Length;

		// Moves down only while a further page has missions. With 4 boxes and 9 missions, pages 0
		// and 1 pass (0 < 5, 4 < 5) and page 2 stops (8 < 5 fails), so the pages show entries 0-3,
		// 4-7 and 8.
		if (curPage * perPage < missions.Length - perPage) {
			curPage += 1;
			updateBoxes ();
			updateArrows ();
			sfxManager.sfx.PlayOneShotName ("uiDownArrow");
		}
	}

	void updateArrows () {

		if (missions == null) {
			return;
		}

		int perPage = boxes.Length;

		// On the top page the up arrow hides and a press schedules focus onto the down button; on
		// the last page focus goes to the up button instead. With a single page both apply, and
		// "up" wins because it is written last.
		if (curPage == 0) {
			upArrow.SetActive (false);
			if (checkArrows) {
				delayCheck = true;
				delayCounter = 0;
				delayType = "down";
			}

		} else {
			upArrow.SetActive (true);
		}

		if (curPage * perPage < missions.Length - perPage) {
			downArrow.SetActive (true);
		} else {
			downArrow.SetActive (false);
			if (checkArrows) {
				delayCheck = true;
				delayCounter = 0;
				delayType = "up";
			}
		}

		// Cleared so that later refresh-driven calls do not move focus.
		checkArrows = false;

	}

	void doArrowCheck () {
		// Clearing the flag first makes this run once per scheduled check instead of every frame.
		delayCheck = false;

		// If we are able to get more missions from higher in the list, focus on up button, so the user cannot accidentally enter the panel again
		if (delayType == "up") {
			upArrowButton.Select ();
		}
		
		// If we are unable to get anymore missions higher in the list, focus on the down button, so the user cannot accidentally enter the panel again.
		if (delayType == "down") {
			downArrowButton.Select ();
		}

	}

	/// <summary>
	/// Rebuilds missions from the story manager, the recommended tasks and the side mission
	/// manager, then redraws the boxes. The array is filled back to front and reversed at the end,
	/// so the current story mission is displayed first.
	/// </summary>
	public void refreshMissions () {

		if (storyManager.story == null) {
			return;
		}

		// Update the story to get current number.
		storyManager.story.updateStoryId ();

		// Create storyline array
		storyManager.staticPlanet[] stories = storyManager.story.getAllStories ();
		// Stories with a storyId below this number count as finished, and the one equal to it is
		// the current mission.
		int reachedPos = storyManager.story.getCurrentNumber ();

		int missionCount = 0;

		storyManager.staticPlanet currentMission = new storyManager.staticPlanet ();

		bool foundMission = false;
		for (int i = 0; i < stories.Length; i ++) {

			if (reachedPos > stories[i].storyId) {
				missionCount += 1;
			}

			if (reachedPos == stories[i].storyId) {
				currentMission = stories[i];
				missionCount += 1;
				foundMission = true;
			}
		}

		bool foundRecommended = false;
		mission recoMission = new mission ();
		// Picks the first recommended task whose save value is 0; setting i2 to the length ends
		// the loop right after it. recoMission is a single shared instance.
		for (int i2 = 0; i2 < recommended.Length; i2 ++) {
			int reco = saveManager.GetInt (recommended[i2].requiredPref);
			if (reco == 0) {
				recoMission.title = recommended[i2].title;
				recoMission.description = recommended[i2].description;
				recoMission.systemName = recommended[i2].systemName;
				recoMission.storyMission = false;
				recoMission.sideMission = false;
				recoMission.completed = false;
				foundRecommended = true;
				missionCount += 1;
				i2 = recommended.Length;
			}
		}

		// Get the list of saved missions.
		sideMissionManager.savedMission[] savedMissions = sideMissionManager.manager.getSavedMissions () ?? new sideMissionManager.savedMission[0];

		missionCount += savedMissions.Length;

		int completeCount = 0;

		// Get the list of completed missions.
		sideMissionManager.sideMission[] allMiss = sideMissionManager.manager.getAllMissions ();

		sideMissionManager.sideMission[] completedMissions = new sideMissionManager.sideMission[0];

		if (allMiss != null) {

			sideMissionManager.sideMission[] filteredMissions = new sideMissionManager.sideMission[0];
			// Collects side missions whose completed save value is above 0, growing the array by
			// one and copying the old entries each time.
			for (int j = 0; j < allMiss.Length; j ++) {
				if (saveManager.GetInt (allMiss[j].completedPref) > 0) {

					sideMissionManager.sideMission[] tempArray1 = filteredMissions;
					filteredMissions = new sideMissionManager.sideMission[tempArray1.Length + 1];
					
					if (tempArray1.Length > 0) {
						for (int j2 = 0; j2 < tempArray1.Length; j2 ++) {
							filteredMissions[j2] = tempArray1[j2];
						}
					}
					
					filteredMissions[filteredMissions.Length - 1] = allMiss[j];

				}
			}

			missionCount += filteredMissions.Length;
			completedMissions = filteredMissions;

		}

		Debug.Log ("Saved mission count: " + savedMissions.Length + " | Completed mission count: " + completedMissions.Length);

		int filledSaved = 0;
		int filledComplete = 0;

		// Slots are assigned from the end: the last holds the current story mission, saved
		// missions sit just below it, then the recommended task, then completed side missions, and
		// the low slots left over get finished stories. Example with stories 0, 1 and 2, reached
		// number 2, one recommended task, one saved and one completed side mission: the count is
		// 6, slot 5 holds story 2, slot 4 the saved mission, slot 3 the recommended task, slot 2
		// the completed mission, and slots 0 and 1 hold stories 0 and 1.
		missions = new mission[missionCount];

		// Index into stories; it advances only on slots that reach the finished-story branch.
		int foundCurrent = 0;

		for (int i = 0; i < missions.Length; i ++) {
			missions[i] = new mission();

			// If we are at the end of this array.
			if (i == missions.Length - 1) {

				// Fill in the last value with the current mission or the current mission to be performed by the player.
				if (currentMission != null && foundMission) {
					missions[i].title = currentMission.questName;
					missions[i].description = currentMission.questDescription;
					missions[i].planetName = currentMission.planetName;
					missions[i].systemName = currentMission.systemName;
					missions[i].mapPos = new starmapManager.IntVector2 ();
					missions[i].mapPos.x = currentMission.systemLocation.x;
					missions[i].mapPos.y = currentMission.systemLocation.y;
					missions[i].storyId = currentMission.storyId;
					missions[i].storyMission = true;
					missions[i].completed = false;
				}
			}

			bool filled = false;

			if (savedMissions.Length > 0) {	// If we have any saved missions inside our game.
				// Saved missions take slots missions.Length - 1 - savedMissions.Length through
				// missions.Length - 2, in their saved order.
				if (i < missions.Length - 1 && i >= missions.Length - 1 - savedMissions.Length) {
					filled = true;
					Debug.Log ("Attempting to fill saved mission to slot: " + i);
					missions[i].title = savedMissions[filledSaved].name;
					missions[i].description = savedMissions[filledSaved].description;
					missions[i].planetName = savedMissions[filledSaved].location;
					// Side missions reuse systemName as a progress line such as "Progress: 3/5 "
					// followed by progressName; updatePanel shows it without the " System" suffix.
					missions[i].systemName = "Progress: " + savedMissions[filledSaved].currentProgress + "/" + savedMissions[filledSaved].progressNeeded + " " + savedMissions[filledSaved].progressName;
					missions[i].mapPos = new starmapManager.IntVector2 ();
					missions[i].mapPos.x = 0;
					missions[i].mapPos.y = 0;
					missions[i].storyMission = false;
					missions[i].sideMission = true;
					missions[i].completed = false;
					filledSaved += 1;
				}
			}

			if (foundMission) {
				// If our index is the second from the total list of missions.
				if (foundRecommended && i == missions.Length - 2 - savedMissions.Length) {
					Debug.Log ("Attempting to fill recommended mission to slot: " + i);
					missions[i] = recoMission;
				}
			} else {
				// if our index is the last in the total list of missions.
				if (i == missions.Length - 1 - savedMissions.Length) {
					Debug.Log ("Attempting to fill recommended mission to slot: " + i);
					missions[i] = recoMission;
				}
			}

			if (completedMissions.Length > 0) {
				// shift counts the slots reserved above the completed block: the saved missions,
				// plus one for the recommended task when it sits below a current mission.
				int shift = savedMissions.Length;
				if (foundMission && foundRecommended) {
					shift += 1;
				}
				if (i < missions.Length - 1 - shift && i >= missions.Length - 1 - completedMissions.Length - shift) {
					Debug.Log ("Attempting to fill completed mission to slot: " + i);
					filled = true;
					missions[i].title = completedMissions[filledComplete].name;
					missions[i].description = completedMissions[filledComplete].description;
					missions[i].planetName = completedMissions[filledComplete].location;
					missions[i].systemName = "Completed Side Mission";
					missions[i].mapPos = new starmapManager.IntVector2 ();
					missions[i].mapPos.x = 0;
					missions[i].mapPos.y = 0;
					missions[i].storyMission = false;
					missions[i].sideMission = true;
					missions[i].completed = true;
					filledComplete += 1;
				}
			}

			if (!filled) {
				// Each clause bounds the low region left for finished stories, with one bound per
				// combination of current mission and recommended task.
				if ((i < missions.Length - 2 - completedMissions.Length && foundRecommended && foundMission) || (i < missions.Length - 1 - completedMissions.Length && !foundRecommended && foundMission) || (i < missions.Length - 1 - completedMissions.Length && !foundMission)) {

					// The current story is skipped because it already fills the last slot, but
					// foundCurrent still advances past it; finished stories are marked completed
					// and keep storyId -1.
					if (stories[foundCurrent] != currentMission) {

						missions[i].title = stories[foundCurrent].questName;
						missions[i].description = stories[foundCurrent].questDescription;
						missions[i].planetName = stories[foundCurrent].planetName;
						missions[i].systemName = stories[foundCurrent].systemName;
						missions[i].mapPos = new starmapManager.IntVector2 ();
						missions[i].mapPos.x = stories[foundCurrent].systemLocation.x;
						missions[i].mapPos.y = stories[foundCurrent].systemLocation.y;
						missions[i].storyMission = true;
						missions[i].completed = true;

					}

					foundCurrent += 1;

				}
			}

		}

		// Reverse the array for display.
		mission[] tempArray = new mission[missions.Length];
		for (int j = 0; j < tempArray.Length; j ++) {
			tempArray[j] = missions[missions.Length - 1 - j];
		}
		missions = tempArray;

		updateBoxes ();
	}

	/// <summary>
	/// true opens the board: it hides the starmap dashboard UI when a starmap manager exists and
	/// rebuilds the list with box 0 selected. false restores the dashboard and only plays the
	/// select sound.
	/// </summary>
	public void setBoardState (bool state) {

		if (starmapManager.manager) {
			if (state) {
				starmapManager.manager.setDashboardUIState (false);
			} else {
				starmapManager.manager.setDashboardUIState (true);
			}
		}

		if (state) {
			refreshMissions ();
			updatePanel (0);
			updateArrows ();
		} else {
			sfxManager.sfx.PlayOneShotName ("uiSelect");
        }

    }

	public void pressedBox (int num) {
		// updateBoxes runs first and resets every box's lines to white, so only the box that
		// updatePanel highlights stays coloured.
		updateBoxes ();
		sfxManager.sfx.PlayOneShotName ("uiSelect");
		updatePanel (num);
    }

	void updateBoxes () {

		for (int i = 0; i < boxes.Length; i ++) {
			// Boxes past the end of missions get null and are hidden below.
			if (i + curPage * 4 < missions.Length) {
				boxes[i].currentMission = missions[i + curPage * 4];
			} else {
				boxes[i].currentMission = null;
			}
		}

		for (int i = 0; i < boxes.Length; i ++) {

			// The icon stays clear for empty boxes; the branches below set it for filled ones.
			boxes[i].icon.color = Color.clear;

			if (boxes[i].currentMission != null) {

				boxes[i].button.enabled = true;
				boxes[i].button.GetComponent <Image>().color = Color.white;

                // Incomplete entries are labelled story, side or recommended in that order of
                // precedence; every completed entry shares the Completed label and icons[3].
                if (!boxes[i].currentMission.completed) {

                    if (boxes[i].currentMission.storyMission) {
                        boxes[i].title.text = "Current Mission";
                        boxes[i].description.text = boxes[i].currentMission.systemName + " System - " + boxes[i].currentMission.planetName;
                        boxes[i].icon.sprite = icons[0];
                        boxes[i].icon.color = missionColor;
                    } else if (boxes[i].currentMission.sideMission) {
                        boxes[i].title.text = "Side Mission -";
                        boxes[i].description.text = boxes[i].currentMission.title;
                        boxes[i].icon.sprite = icons[1];
                        boxes[i].icon.color = sideMissionColor;
                    } else {
                        boxes[i].title.text = "A Recommended Task -";
                        boxes[i].description.text = boxes[i].currentMission.title;
                        boxes[i].icon.sprite = icons[2];
                        boxes[i].icon.color = recommendedColor;
                    }

				} else {
					boxes[i].title.text = "Completed";
					boxes[i].description.text = boxes[i].currentMission.title;
					boxes[i].icon.sprite = icons[3];
					boxes[i].icon.color = completedColor;
				}

				// Text colour follows its own order, in which completed beats side mission and
				// recommended tasks stay white.
				if (boxes[i].currentMission.storyMission && !boxes[i].currentMission.completed) {
					boxes[i].title.color = missionColor;
					boxes[i].description.color = missionColor;
				} else if (boxes[i].currentMission.completed) {
					boxes[i].title.color = completedColor;
					boxes[i].description.color = completedColor;
				} else if (boxes[i].currentMission.sideMission) {
					boxes[i].title.color = sideMissionColor;
					boxes[i].description.color = sideMissionColor;
				} else {
					boxes[i].title.color = Color.white;
					boxes[i].description.color = Color.white;
				}

				for (int j = 0; j < boxes[i].lines.Length; j ++) {
					boxes[i].lines[j].color = Color.white;
				}

			} else {

				boxes[i].button.enabled = false;
				boxes[i].button.GetComponent <Image>().color = Color.clear;
				boxes[i].title.text = string.Empty;
				boxes[i].description.text = string.Empty;

				for (int j = 0; j < boxes[i].lines.Length; j ++) {
					boxes[i].lines[j].color = Color.clear;
				}

			}
		}
	}

	/// <summary>
	/// Shows exactly one of the three bottom groups for "location", "gen" or "abandon"; any other
	/// name, such as "none", hides all three.
	/// </summary>
	void enablePanelButtonFor (string nme) {

		bool genState = false;
		bool starmapState = false;
		bool abandonState = false;

		if (nme == "location") {
			starmapState = true;
		}

		if (nme == "gen") {
			genState = true;
		}

		if (nme == "abandon") {
			abandonState = true;
		}

		genBottom.SetActive (genState);
		abandonBottom.SetActive (abandonState);
		starmapBottom.SetActive (starmapState);

	}

	void updatePanel (int num) {
		// Recorded even when the box is empty, so later actions read the same box.
		curPanel = num;
		if (boxes[num].currentMission != null) {

			// In the starmap scene, side missions get abandon, recommended tasks get gen and story
			// missions get the location button. In other scenes only incomplete side missions get
			// abandon, and everything else gets gen.
			if (SceneManager.GetActiveScene().name == "starmap") {
                if (boxes[num].currentMission.sideMission) {
					enablePanelButtonFor ("abandon");
                } else if (!boxes[num].currentMission.sideMission && !boxes[num].currentMission.storyMission) {
                    enablePanelButtonFor("gen");
                } else {
                    enablePanelButtonFor("location");
                }
			} else {
                if (boxes[num].currentMission.sideMission) {
                    if (!boxes[num].currentMission.completed) {
                        enablePanelButtonFor("abandon");
                    } else {
                        enablePanelButtonFor("gen");
                    }
                } else {
                    enablePanelButtonFor("gen");
                }
			}

			panelTitle.text = boxes[num].currentMission.title;

			string storyUpdate = string.Empty;

			int updateNum = boxes[num].currentMission.storyId;

			// Appends the saved string under "storyUpdate" plus the id, for example storyUpdate2,
			// after a blank line.
			if (updateNum > -1) {
				storyUpdate += "\n\n";
				storyUpdate += saveManager.GetString ("storyUpdate" + updateNum.ToString ());
			}

			panelDescription.text = boxes[num].currentMission.description + storyUpdate;
			panelDescription.color = Color.white;

			// Completed entries tint the description too; other kinds keep the white set above.
			if (boxes[num].currentMission.completed) {
				panelLocation.color = completedColor;
				panelTitle.color = completedColor;
				panelDescription.color = completedColor;
			} else if (boxes[num].currentMission.storyMission) {
				panelLocation.color = missionColor;
				panelTitle.color = missionColor;
			} else if (boxes[num].currentMission.sideMission) {
				panelLocation.color = sideMissionColor;
				panelTitle.color = sideMissionColor;
			} else {
				panelLocation.color = recommendedColor;
				panelTitle.color = recommendedColor;
			}

			// Side missions should not have a system appended to their name.
			if (boxes[num].currentMission.sideMission) {
				panelLocation.text = boxes[num].currentMission.systemName;
			} else {
				panelLocation.text = boxes[num].currentMission.systemName + " System";
			}

			// Highlights the selected box's lines; updateBoxes resets them to white on the next
			// redraw.
			for (int i = 0; i < boxes[num].lines.Length; i ++) {
				boxes[num].lines[i].color = new Vector4 (0, 0.5f, 1, 1);
			}

		} else {

			enablePanelButtonFor ("none");

			panelTitle.text = string.Empty;
			panelDescription.text = string.Empty;
			panelLocation.text = string.Empty;

		}

	}

	/// <summary>
	/// Targets and shows the selected mission's map position, then closes the board and the
	/// inventory; nothing happens without a starmap manager.
	/// </summary>
	public void clickedShowMap () {
		if (starmapManager.manager) {
			mission m = boxes[curPanel].currentMission;
			if (m.mapPos == null) {
				return;
			}
			starmapManager.manager.setTargetLocation (m.mapPos);
			starmapManager.manager.showSystemOnMap (m.mapPos);
			setBoardState (false);
			uiManager.manager.turnOffInventory (true);
		}
	}

	/// <summary>
	/// Removes the saved side mission whose name matches the selected title, rebuilds the list and
	/// reselects box 0.
	/// </summary>
	public void clickedAbandon () {
		sfxManager.sfx.PlayOneShotName ("uiSelect");
		if (boxes[curPanel].currentMission != null && boxes[curPanel].currentMission.sideMission) {
			sideMissionManager.manager.removeSavedMission (boxes[curPanel].currentMission.title);
			refreshMissions ();
			updatePanel (0);
		}
	}

}
