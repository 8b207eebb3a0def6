using UnityEngine;
using UnityEngine.SceneManagement;

// Singleton class that handles all story tracking including setting specific
// star systems and planet details using predefined details in the inspector. 
public class storyManager : MonoBehaviourSingleton<storyManager> {
	[System.Serializable]
	public class staticPlanet
	{
		public int storyId;
		public string sceneName;
		public string planetName;
		public string systemName;
		public string questName;
		public string questDescription;
		public int seedReplacement;
		public bool station;
		public Color wallColor;
		public Color groundColor;
		public starmapManager.IntVector2 systemLocation;
		public float planetTemp = 80.0f;
		public float planetAtmosphere = 100.0f;
		public int planetLivability = 50;
		public float planetWindspeed = 10.0f;
		public Color fogColor = Color.white;
	}
	public staticPlanet[] staticPlanets;
	public Material wallColor;
	public Material groundColor;
	public Material fogColor;
	public AudioClip missionComplete;
	public bool demoDebug;


	public static int storyId;
	public static bool usingStationStory;
	public static string planetScene = "gen";
	public static Color currentFogColor;
	internal int doWaypointAnimation;
	internal bool atMasonStation;
	Rewired.Player playerC;

	public static storyManager story{
		get{ return MonoBehaviourSingleton<storyManager>.Instance;}
	}

	// Use this for initialization
	void OnEnable () {
		// Both values are read again in OnLevelWasLoaded, so the static storyId follows the saved
		// value after each scene load.
		storyId = saveManager.GetInt("storyId");
		doWaypointAnimation = saveManager.GetInt("doWayPointAnimation");
		UpdateGameProgressForXboxEvent();

		// Rewired may not be ready yet when this runs; playerC then stays null.
		if (Rewired.ReInput.isReady) {
			playerC = Rewired.ReInput.players.GetPlayer (0);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnLevelWasLoaded(int level)
	{

		doWaypointAnimation = saveManager.GetInt("doWayPointAnimation");

		storyId = saveManager.GetInt("storyId");

	}

	// Returns the staticPlanets array which contains all of the predetermined planetary information
	public staticPlanet[] getAllStories()
	{
		return staticPlanets;
	}

	// Returns the current story planet details which is based on the storyId
	public staticPlanet getCurrentStory()
	{
		// Indexes the array directly by storyId, so this relies on array order matching story ids.
		return staticPlanets[storyId];
	}

	// Returns the story planet with the given story id, falling back to the array index
	public staticPlanet getPlanetStory(int id)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].storyId == id){
				Debug.Log ("GOT STATIC STORY: " + staticPlanets[i].planetName);
				return staticPlanets[i];
			}
		}
		Debug.Log ("DIDN'T FIND PROPER STATIC STORY");
		return staticPlanets[id];
	}

	public int getCurrentNumber()
	{
		return storyId;
	}

	/// <summary>
	/// If the saved id is lower than the in-memory one, the in-memory mission is announced as
	/// complete and checkpointId is cleared before the saved id is adopted.
	/// </summary>
	public void updateStoryId()
	{
		int tempStoryId = saveManager.GetInt("storyId");

		if(tempStoryId < storyId)
		{
			if(fadingNotification.notify)
			{
				string title = "ERROR: NO NAME FOUND";
				// The last match wins. If no entry has this storyId, the placeholder title
				// remains.
				for(int i = 0; i < staticPlanets.Length; i++)
				{
					if(staticPlanets[i].storyId == storyId)
						title = staticPlanets[i].questName;
				}
				fadingNotification.notify.showNotification("Mission Complete",title, 2.5f, 1.0f, missionComplete);
				saveManager.SetInt("checkpointId", 0);
			}
		}
		storyId = tempStoryId;

		//Reset the replay
		saveManager.SetInt("replayCheckpointId", 0);
	}

	public void applySavedStoryId()
	{
		storyId = saveManager.GetInt("storyId");
	}

	// Debug function that advances to the next story id
	public void debugCompletedStory()
	{
		completedStory(storyId + 1);
	}

	public void completedStory(int id)
	{
		// Only a higher id advances the story. An equal or lower id clears the replay checkpoint
		// and changes nothing else.
		if(id > storyId)
		{
			// The notice shows only while the current id is at or below the last array entry's
			// storyId, so completing past that entry is silent.
			if(storyId <= staticPlanets[staticPlanets.Length - 1].storyId)
			{
				if(fadingNotification.notify)
				{
					string title = "ERROR: NO NAME FOUND";
					for(int i = 0; i < staticPlanets.Length; i++)
					{
						if(staticPlanets[i].storyId == storyId)
							title = staticPlanets[i].questName;
					}
					fadingNotification.notify.showNotification("Mission Complete",title, 2.5f, 1.0f, missionComplete);
				}
					
			}

		}
		else
		{
			//Reset the replay
			saveManager.SetInt("replayCheckpointId", 0);
			return;
		}


		// doWaypointAnimation is reread from the save, not changed here.
		doWaypointAnimation = saveManager.GetInt("doWayPointAnimation");

		saveManager.SetInt("checkpointId", 0);

		storyId = id;

		Debug.Log ("Current story id: " + id);
		// Saved at once, because OnLevelWasLoaded rereads storyId from the save and would
		// otherwise undo it.
		saveManager.SetInt("storyId", storyId);

		UpdateGameProgressForXboxEvent();



	}
	private void UpdateGameProgressForXboxEvent()
	{

	}

	// Returns an easily readable representation of the story unformatted (unlocalized)   
	public string getStoryName(int id)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].storyId == id) 
				return staticPlanets[i].questName;
		}
		return "ERROR";
	}

	/// <summary>
	/// Returns the first matching scene, or an empty string for an unused seed. Setting i to Length
	/// ends the loop early.
	/// </summary>
	public string getStoryScene(int seed)
	{
		string sceneName = string.Empty;
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
			{
				sceneName = staticPlanets[i].sceneName;
				i = staticPlanets.Length;
			}
		}
		return sceneName;
	}

	// Return the intvector2 of the current planet. Used for cheking if we're at the right star system 
	public starmapManager.IntVector2 getStoryPos()
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].storyId == storyId)
				return staticPlanets[i].systemLocation;
		}
		// Returns null when no entry matches the current storyId, so callers must check before
		// reading x and y.
		return null;
	}
	/// <summary>
	/// -1 marks a seed that no static planet replaces.
	/// </summary>
	public int getPlanetStoryId(int seed)
	{
		int storyId = -1;
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
			{
				storyId = staticPlanets[i].storyId;
				i = staticPlanets.Length;
			}
		}
		return storyId;
	}

	public bool isStaticPlanet(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed) return true;
		}
		return false;
	}

	public bool isStoryPlanet(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].storyId == storyId && staticPlanets[i].seedReplacement == seed) 
				return true;
		}
		return false;
	}

	public bool isStoryStation(starmapManager.IntVector2 pos)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].storyId == storyId && staticPlanets[i].station 
				&& staticPlanets[i].systemLocation.x == pos.x && staticPlanets[i].systemLocation.y == pos.y) return true;

		}
		return false;
	}

	public string getPlanetName(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
				return staticPlanets[i].planetName;
		}
		return string.Empty;
	}

	public float getPlanetTemp(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
				return staticPlanets[i].planetTemp;
		}
		// -1 signals an unknown seed here, while windspeed falls back to 10 instead.
		return -1.0f;

	}
	public float getPlanetAtmosphere(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
				return staticPlanets[i].planetAtmosphere;
		}
		return -1.0f;

	}
	public int getPlanetLivability(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
				return staticPlanets[i].planetLivability;
		}
		/// if its a number we can't find, its probably a station (freight sub planets)
		/// in this case, set the livability to 10 so they aren't bootable for landing
		return 10;

	}
	public float getPlanetWindspeed(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
				return staticPlanets[i].planetWindspeed;
		}
		return 10.0f;
	}


	// Deterimines planet scene. Also saves the current planet scene seed.
	public void setPlanetScene(int seed)
	{
		// The seed is saved before the scene is chosen, so it is stored even when the generated
		// scene is used.
		saveManager.SetInt("currentPlanetSeed", seed);
		usingStationStory = false;
		planetScene = scenePropsManager.genSceneName;
		// An entry for the current story takes priority. Otherwise any entry with this seed is
		// used.
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed && storyId == staticPlanets[i].storyId)
			{
				planetScene = staticPlanets[i].sceneName;
				return;
			}
		}

		//the chapter2-1 scene is only used here while the story is below 8
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
			{
				// && binds tighter than ||. With storyId 8 or higher a chapter2-1 entry is
				// skipped, leaving the generated scene if nothing else matches.
				if(staticPlanets[i].sceneName == "chapter2-1" && storyId < 8 || staticPlanets[i].sceneName != "chapter2-1")
				{
					planetScene = staticPlanets[i].sceneName;
					return;
				}
			}
		}
	}

	// Deterimines station scene for the current story at the given position
	public void setStationScene(starmapManager.IntVector2 pos)
	{
		usingStationStory = false;
		// The loop has no break, so the last matching station's scene wins. planetScene stays
		// unchanged when nothing matches.
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].storyId == storyId && staticPlanets[i].station 
				&& pos.x == staticPlanets[i].systemLocation.x && pos.y == staticPlanets[i].systemLocation.y)
			{
				planetScene = staticPlanets[i].sceneName;
				usingStationStory = true;
			}
		}
	}

	// Calls all delete save function to erase all game progress 
	public void eraseEverything()
	{
		saveManager.DeleteAll();
		saveSystem.saveSys.deleteAllData();

		sideMissionManager.manager.deleteAllData();
		propSaveSystem.sys.deleteSave();

		// With demoDebug set, the wiped save is seeded with fixed demo progress before reloading.
		if(demoDebug)
		{
			saveManager.SetInt("storyId", 2);

			saveManager.SetInt("menuFirstLoaded", 1);
			saveManager.SetInt("forceCombat", 1);
			saveManager.SetInt("podBeacon", 1);
			saveManager.SetInt("playerScanner", 1);
			saveManager.SetInt("mapPosX", 5001);
			saveManager.SetInt("mapPosY", 4999);
			saveManager.SetFloat("shipFuel", 100.0f);
			saveManager.SetFloat("hullHealth", 10.0f);

		}

		// Resets the time scale so the reloaded scenes do not start paused or slowed.
		Time.timeScale = 1.0f;

		GameObject obj = new GameObject();
		destroyAndReload dRel = obj.AddComponent<destroyAndReload>();
		dRel.selfDestruct();

	}

	// Applies the specific story colors specified in the editor for each planet
	public void applyStoryColors(int seed)
	{
		for(int i = 0; i < staticPlanets.Length; i++)
		{
			if(staticPlanets[i].seedReplacement == seed)
			{
				// These are shared materials, so every renderer that uses them changes colour.
				wallColor.color = staticPlanets[i].wallColor;
				groundColor.color = staticPlanets[i].groundColor;
				colorManager.fogColor = staticPlanets[i].fogColor;
				currentFogColor = staticPlanets[i].fogColor;
			}
		}
	}

	public float getStoryProgress()
	{
		// Example: storyId 5 with 20 entries gives 25. Float math avoids integer division, and the
		// clamp caps ids beyond the array length at 100.
		float progress = (storyId / (staticPlanets.Length * 1.0f)) * 100.0f;
		progress = Mathf.Clamp(progress, 0.0f, 100.0f);
		return progress;
	}


	public void checkFinishAchievement()
	{
	}


}
