/*
 * Keeps the player's side missions. Missions come from two inspector-filled catalogues, one for
 * planets and one for stations. An accepted mission is copied into an array of saved records, and
 * that array is written whole through saveManager under the V2 key. Progress calls find a record
 * by progressId and clamp its progress to the target. On completion they fire the success event,
 * set the catalogue entry's completed pref, grant the reward and remove the record. The saved
 * array is the shared state; OnEnable fills it through LoadMissions, and most methods read its
 * Length without a null check.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;


public class sideMissionManager : MonoBehaviourSingleton<sideMissionManager> {
	/// <summary>
	/// The V1 key is never read. LoadMissions and deleteAllData only delete it, and all data goes
	/// under the V2 key.
	/// </summary>
	const string PLAYER_PREFS_KEY_V1 = "SavedMissions";
	const string PLAYER_PREFS_KEY_V2 = "SavedMissionsV2";

	/// <summary>
	/// Written first by savedMissionData.Serialize. Deserialize reads it back but does not branch
	/// on it.
	/// </summary>
	const int SAVE_VERSION = 1;	// Mainly so we can add the version to the save file if we need to.

	public sideMission[] sideMissions;
	public sideMission[] stationMissions;

	public AudioClip startedMission;
	public AudioClip completedMission;
	public RenderTexture catFace;

	/// <summary>
	/// Active missions, each a copy of a catalogue entry plus currentProgress. Adding or removing a
	/// mission swaps in a new array instead of resizing this one.
	/// </summary>
	savedMission[] savedMissions;

	/// <summary>
	/// A one-shot flag read only by updateMissionProgressWithCompleteCheck, which clears it when it
	/// completes a mission.
	/// </summary>
	bool forceComplete = false;

	/// <summary>
	/// applyReward capitalises the first letter of these names and passes the result to
	/// resourcesPage, so xenite becomes "Xenite". The chunks and none values are handled
	/// separately.
	/// </summary>
	public enum rewardType{chunks, xenite, lumite, fezium, quantium, crylogen, ferrogen, brycol, giocol, none};

	/// <summary>
	/// Static, so every instance shares the events. Awake creates them only if they are still null.
	/// </summary>
	public static missionFailEvent missionFailedEvent;

	[Serializable]
	public class missionFailEvent : UnityEvent<string>{}

	public static missionSucceedEvent missionSucceededEvent;
	
	[Serializable]
	public class missionSucceedEvent : UnityEvent<string>{}

	[Serializable]
	public class sideMission{
		public string name;
		public string description;
		public string completedDescription;
		public string location;
		public string progressId;
		public string progressName;
		public int progressNeeded;
		public int requiredStoryId;
		public bool staticPlanetOnly;
		public bool requiresReturnToNPC;

		/// <summary>
		/// Multiple-choice missions are removed from the saved list on every load by
		/// checkForRemovableMissions. They only outlive a session in memory.
		/// </summary>
		public bool multipleChoiceMission;
		public string multipleChoiceQuestion = string.Empty;

		[Header("Leave choice 1 answer blank if you need only 2.")]
		public string choice1Answer = string.Empty;
		public string choice2Answer = string.Empty;
		public string choice3Answer = string.Empty;
		[Header("Choice 1 = 0, Choice 2 = 1, Choice 3 = 2")]
		[Range(0,2)]
		public int correctAnswer;

		public rewardType reward;
		public int cost;
		public int rewardQuantity;
		public string completedPref;
		public bool checkSpawnStructure;
	}

	/// <summary>
	/// The save format is the version int, then the record count (-1 when m_Data is null), then
	/// each record in order.
	/// </summary>
	public class savedMissionData : IUnitySerializable {
		public savedMission[] m_Data;

		public savedMissionData() {}

		public void Serialize( UnitySerializer a_UnitySerializer ) {
			// Be sure to write version so we don't break all saved data when adding new variables later!
			a_UnitySerializer.Serialize(SAVE_VERSION);

			if(m_Data == null) {
				a_UnitySerializer.Serialize(-1);
			} else {
				a_UnitySerializer.Serialize(m_Data.Length);
				for(int a = 0; a < m_Data.Length; a++) {
					savedMission l_Data = m_Data[a];
					l_Data.Serialize(a_UnitySerializer);
				}
			}
		}

		/// <summary>
		/// The version is read only to advance the stream. If an exception is thrown, it is logged,
		/// and m_Data keeps whatever was built up to that point.
		/// </summary>
		public void Deserialize( UnitySerializer a_UnitySerializer ) {
			try {
				int version = a_UnitySerializer.DeserializeInt();

				int length = a_UnitySerializer.DeserializeInt();
				if(length < 0) {
					m_Data = null;
				} else {
					m_Data = new savedMission[length];
				
					for(int a = 0; a < length; a++) {
						savedMission l_Data = new savedMission();
						l_Data.Deserialize(a_UnitySerializer);
						m_Data[a] = l_Data;
					}
				}
			} catch(Exception e) {
				Debug.LogError("Exception deserializing side mission data [" + e + "].");
			}
		}
	}

	[Serializable]
	public class savedMission : IUnitySerializable {
		public string name;
		public string description;
		public string completedDescription;
		public string location;
		public string progressId;
		public string progressName;
		public int progressNeeded;
		public int currentProgress;
		public bool staticPlanetOnly;
		public bool requiresReturnToNPC;

		public bool multipleChoiceMission;
		public string multipleChoiceQuestion;
		public string choice1Answer;
		public string choice2Answer;
		public string choice3Answer;
		public int correctAnswer;
		public bool checkSpawnStructure;

		public savedMission() {}

		public void Serialize( UnitySerializer a_UnitySerializer ) {
			a_UnitySerializer.Serialize(name);

			a_UnitySerializer.Serialize(description);
			
			a_UnitySerializer.Serialize(completedDescription);
			
			a_UnitySerializer.Serialize(location);
			
			a_UnitySerializer.Serialize(progressId);
			
			a_UnitySerializer.Serialize(progressName);
			
			a_UnitySerializer.Serialize(progressNeeded);

			a_UnitySerializer.Serialize(currentProgress);

			a_UnitySerializer.Serialize(staticPlanetOnly);

			a_UnitySerializer.Serialize(requiresReturnToNPC);

			a_UnitySerializer.Serialize(multipleChoiceMission);

			a_UnitySerializer.Serialize(multipleChoiceQuestion);

			a_UnitySerializer.Serialize(choice1Answer);
			
			a_UnitySerializer.Serialize(choice2Answer);

			a_UnitySerializer.Serialize(choice3Answer);

			a_UnitySerializer.Serialize(correctAnswer);

			a_UnitySerializer.Serialize(checkSpawnStructure);
		}

		/// <summary>
		/// If a read fails, the fields after it keep their default values, and the record is still
		/// stored by the caller.
		/// </summary>
		public void Deserialize( UnitySerializer a_UnitySerializer ) {
			try {
				name = a_UnitySerializer.DeserializeString();

				description = a_UnitySerializer.DeserializeString();

				completedDescription = a_UnitySerializer.DeserializeString();

				location = a_UnitySerializer.DeserializeString();

				progressId = a_UnitySerializer.DeserializeString();

				progressName = a_UnitySerializer.DeserializeString();

				progressNeeded = a_UnitySerializer.DeserializeInt();

				currentProgress = a_UnitySerializer.DeserializeInt();

				staticPlanetOnly = a_UnitySerializer.DeserializeBool();

				requiresReturnToNPC = a_UnitySerializer.DeserializeBool();

				multipleChoiceMission = a_UnitySerializer.DeserializeBool();

				multipleChoiceQuestion = a_UnitySerializer.DeserializeString();

				choice1Answer = a_UnitySerializer.DeserializeString();

				choice2Answer = a_UnitySerializer.DeserializeString();

				choice3Answer = a_UnitySerializer.DeserializeString();

				correctAnswer = a_UnitySerializer.DeserializeInt();

				checkSpawnStructure = a_UnitySerializer.DeserializeBool();

			} catch(Exception e) {
				Debug.LogError("Exception caught deserializing savedMission [" + e + "].");
			}
		}
	}

	public static sideMissionManager manager{
		get{
			return sideMissionManager.Instance;
		}
	}

	protected override void Awake() {
		base.Awake();
		if(missionFailedEvent == null){
			missionFailedEvent = new missionFailEvent();
		}

		if(missionSucceededEvent == null){
			missionSucceededEvent = new missionSucceedEvent();
		}
	}

	/// <summary>
	/// LoadMissions runs before the listener is added, so savedMissions is set before any failure
	/// can reach OnFailEvent.
	/// </summary>
	void OnEnable(){
		LoadMissions();
		missionFailedEvent.AddListener(OnFailEvent);
	}

	void OnDisable(){
		missionFailedEvent.RemoveListener(OnFailEvent);
	}

	/// <summary>
	/// Passes the failed mission's name to the timer, which decides whether to turn itself off.
	/// </summary>
	void OnFailEvent(string nme){
		sideMissionTimer.timer.checkTurnOff(nme);
	}

	//Pick a random mission from the side mission list
	public sideMission getRandomMission(sideMissionNPC.locationType type){
		// This guard checks only the planet catalogue, even when the request is for a station.
		if(sideMissions.Length == 0){
			Debug.LogWarning("There are no side missions!");
			return null;
		}

		bool pickShip = false;
		int num = 0;

		int randOne = -1;

		sideMission[] missions;
		if(type == sideMissionNPC.locationType.planet){
			missions = sideMissions;
		}else{
			missions = stationMissions;
		}

		// Draws random indices until one qualifies, giving up after 25000 attempts. To qualify,
		// the mission's story requirement must be met, its completed pref must be 0, and it must
		// not be staticPlanetOnly. If nothing qualifies, randOne stays -1 and null is returned.
		while(!pickShip){
			if(missions.Length > 0){
				int randNum = UnityEngine.Random.Range(0,missions.Length);
				if(missions[randNum].requiredStoryId <= storyManager.storyId && saveManager.GetInt(missions[randNum].completedPref) == 0 && !missions[randNum].staticPlanetOnly){
					pickShip = true;
					randOne = randNum;
					num = 25000;
				}

				num++;
			}else{
				num = 25000;
			}

			if(num >= 25000){
				pickShip = true;
			}
		}

		if(randOne > -1){
			return missions[randOne];
		}else{
			Debug.LogWarning("Not able to find valid side mission!");
			return null;
		}
	}

	/// <summary>
	/// Planet missions are searched first, so if a name appears in both lists the planet entry
	/// wins.
	/// </summary>
	public sideMission getSpecificMission(string name){
		for(int i = 0; i < sideMissions.Length; i++){
			if(sideMissions[i].name == name){
				return sideMissions[i];
			}
		}

		for(int j = 0; j < stationMissions.Length; j++){
			if(stationMissions[j].name == name){
				return stationMissions[j];
			}
		}

		Debug.LogWarning("Didn't find specific mission with name: " + name);

		return null;
	}

	/// <summary>
	/// Only the planet catalogue is searched, so a station mission returns false.
	/// </summary>
	public bool missionExists(string missionName){
		if(sideMissions.Length > 0){
			for(int j = 0; j < sideMissions.Length; j++){
				if(sideMissions[j].name == missionName){
					return true;
				}
			}

			return false;
		}else{
			return false;
		}
	}

	//Check if a mission is already active
	public bool isMissionActive(string missionName){
		if(savedMissions != null){
			if(savedMissions.Length > 0){
				for(int i = 0; i < savedMissions.Length; i++){
					if(savedMissions[i].name == missionName){
						return true;
					}
				}
				
				return false;
			}else{
				return false;
			}
		}else{
			return false;
		}
	}

	/// <summary>
	/// Matches on progressId rather than name, the same key the progress methods use.
	/// </summary>
	public bool isMissionActiveById(string progressId){
		if(savedMissions != null){
			if(savedMissions.Length > 0){
				for(int i = 0; i < savedMissions.Length; i++){
					if(savedMissions[i].progressId == progressId){
						return true;
					}
				}
				
				return false;
			}else{
				return false;
			}
		}else{
			return false;
		}
	}

	//Adding new mission to the list
	public void addNewMission(sideMission newMission){
		//Make sure the mission currently exists to save
		if(savedMissions == null){
			savedMissions = new savedMission[0];
		}

		//Create a temp array to hold the current mission array, then increase it for the new mission
		var tempArr = new savedMission[savedMissions.Length];
		
		for(int i = 0; i < tempArr.Length; i++){
			tempArr[i] = savedMissions[i];
		}
		
		// The new array is one longer than the old one, and the new record goes in the last slot.
		var newArr = new savedMission[tempArr.Length + 1];
		
		//Apply the values to the new array
		if(tempArr.Length > 0){
			for(int j = 0; j < tempArr.Length; j++){
				newArr[j] = tempArr[j];
			}
		}
		
		//Add the new mission to the new array since that is what we are saving
		Debug.Log(newMission.name);
		
		// reward, cost, rewardQuantity and completedPref are not copied. applyReward and
		// setCompletePref look them up by name in the catalogues, so the catalogue names must stay
		// stable across saves.
		newArr[newArr.Length - 1] = new savedMission();
		newArr[newArr.Length - 1].name = newMission.name;
		newArr[newArr.Length - 1].description = newMission.description;
		newArr[newArr.Length - 1].completedDescription = newMission.completedDescription;
		newArr[newArr.Length - 1].location = newMission.location;
		newArr[newArr.Length - 1].progressId = newMission.progressId;
		newArr[newArr.Length - 1].progressName = newMission.progressName;
		newArr[newArr.Length - 1].progressNeeded = newMission.progressNeeded;
		newArr[newArr.Length - 1].staticPlanetOnly = newMission.staticPlanetOnly;
		newArr[newArr.Length - 1].requiresReturnToNPC = newMission.requiresReturnToNPC;
		newArr[newArr.Length - 1].currentProgress = 0;
		newArr[newArr.Length - 1].multipleChoiceMission = newMission.multipleChoiceMission;
		newArr[newArr.Length - 1].multipleChoiceQuestion = newMission.multipleChoiceQuestion;
		newArr[newArr.Length - 1].choice1Answer = newMission.choice1Answer;
		newArr[newArr.Length - 1].choice2Answer = newMission.choice2Answer;
		newArr[newArr.Length - 1].choice3Answer = newMission.choice3Answer;
		newArr[newArr.Length - 1].correctAnswer = newMission.correctAnswer;
		newArr[newArr.Length - 1].checkSpawnStructure = newMission.checkSpawnStructure;
		
		//Save missions and increment progress
		savedMissions = newArr;

		// The "accepted" notice is skipped only for multiple-choice missions that don't require a
		// return to the NPC.
		if(!newMission.multipleChoiceMission || (newMission.multipleChoiceMission && newMission.requiresReturnToNPC)){
			fadingNotification.notify.showNotification("Side Mission Accepted", newMission.name, 1.5f, 1, startedMission);
		}

		scenePropsManager.props.spawnQuestStructure(newMission.name);
		
		saveMissions();
	}

	//Load any current missions
	public void LoadMissions(){
		if (saveManager.HasKey(PLAYER_PREFS_KEY_V1)) {
			saveManager.DeleteKey(PLAYER_PREFS_KEY_V1);
		}
		
		if (saveManager.HasKey(PLAYER_PREFS_KEY_V2)) {
			// If deserialization failed, m_Data can be null, which leaves savedMissions null.
			savedMissionData s = saveManager.GetUnitySerializableObject<savedMissionData>(PLAYER_PREFS_KEY_V2);

			savedMissions = s.m_Data;
			Debug.Log("Loaded missions [" + savedMissions.Length + "].");
		}
		else
		{
			Debug.LogWarning("No missions file exists.");
			savedMissions = new savedMission[0];
		}

		// This runs after loading, so any multiple-choice record restored from disk is dropped and
		// the save is rewritten.
		checkForRemovableMissions();
	}
	
	//Save any current missions
	public void saveMissions(){
		if(savedMissions != null){
			savedMissionData s = new savedMissionData();
			s.m_Data = savedMissions;

			saveManager.SetUnitySerializableObject(PLAYER_PREFS_KEY_V2, s);
			Debug.Log("Saved missions [" + s.m_Data.Length + "].");
		}else{
			Debug.LogWarning("No saved missions available to save!");
		}
	}

	/// <summary>
	/// Returns the live array rather than a copy.
	/// </summary>
	public savedMission[] getSavedMissions(){
		return savedMissions;
	}

	//Increment the progress of a mission and check for completion
	public void updateMissionProgress(string id){
		for(int i = 0; i < savedMissions.Length; i++){
			if(savedMissions[i].progressId == id){
				savedMissions[i].currentProgress++;

				if(savedMissions[i].currentProgress > savedMissions[i].progressNeeded){
					savedMissions[i].currentProgress = savedMissions[i].progressNeeded;
				}

				// The name is read before removeSavedMission because removal replaces
				// savedMissions and index i becomes invalid. That is why the method returns right
				// away.
				if(savedMissions[i].currentProgress >= savedMissions[i].progressNeeded && !savedMissions[i].requiresReturnToNPC){
					setCompletePref(savedMissions[i].name);
					applyReward(savedMissions[i].name);
					removeSavedMission(savedMissions[i].name);
					saveMissions();
					return;
				}else if(savedMissions[i].requiresReturnToNPC){
					saveMissions();
					return;
				}else{
					// Setting i to Length ends the loop once the matching record is saved.
					i = savedMissions.Length;
					saveMissions();
				}
			}
		}
	}

	public void setToForceComplete(){
		forceComplete = true;
	}

	/// <summary>
	/// Behaves like updateMissionProgress but returns true only when a mission completes. With
	/// forceComplete set, a return-to-NPC mission with full progress completes here instead of
	/// waiting.
	/// </summary>
	public bool updateMissionProgressWithCompleteCheck(string id){
		for(int i = 0; i < savedMissions.Length; i++){
			if(savedMissions[i].progressId == id){
				savedMissions[i].currentProgress++;
				
				if(savedMissions[i].currentProgress > savedMissions[i].progressNeeded){
					savedMissions[i].currentProgress = savedMissions[i].progressNeeded;
				}
				
				if((savedMissions[i].currentProgress >= savedMissions[i].progressNeeded && !savedMissions[i].requiresReturnToNPC) || (savedMissions[i].currentProgress >= savedMissions[i].progressNeeded && forceComplete)){
					forceComplete = false;
					setCompletePref(savedMissions[i].name);
					applyReward(savedMissions[i].name);
					removeSavedMission(savedMissions[i].name);
					saveMissions();
					return true;
				}else if(savedMissions[i].requiresReturnToNPC){
					saveMissions();
					return false;
				}else{
					i = savedMissions.Length;
					saveMissions();
					return false;
				}
			}
		}

		return false;
	}

	//Remove saved missions when completed
	public void removeSavedMission(string name){
		int num = -1;

		for(int i = 0; i < savedMissions.Length; i++){
			if(savedMissions[i].name == name){
				num = i;
				i = savedMissions.Length;
			}
		}

		if(num >= 0){
			if(savedMissions.Length > 0){
				var baseArr = savedMissions;
				var newArr = new savedMission[baseArr.Length - 1];
				
				if(newArr.Length > 0){
					int contNum = 0;
					
					for(int j = 0; j < baseArr.Length; j++){
						if(j != num){
							newArr[contNum] = baseArr[j];
							contNum++;
						}
					}
				}

				savedMissions = newArr;
			}else{
				Debug.LogWarning("No mission to removed!");
			}
		}else{
			Debug.LogWarning("Didn't find mission to remove!");
		}

		saveMissions();
	}


	//Reward the player for completing a mission
	void applyReward(string missionName){
		sideMissionTimer.timer.stopTimer(true);

		int num = -1;
		sideMission[] missions = new sideMission[0];

		for(int i = 0; i < sideMissions.Length; i++){
			if(sideMissions[i].name == missionName){
				missions = sideMissions;
				num = i;
			}
		}

		for(int j = 0; j < stationMissions.Length; j++){
			if(stationMissions[j].name == missionName){
				missions = stationMissions;
				num = j;
			}
		}

		if(num > -1 && missions.Length > 0){
			string result = missions[num].reward.ToString();
			char[] chars = result.ToCharArray();
			string newString = string.Empty;

			for(int i = 0; i < chars.Length; i++){
				if(i == 0){
					string temp = chars[i].ToString().ToUpper();
					newString += temp;
				}else{
					newString += chars[i];
				}
			}

			fadingNotification.notify.showNotification("Side Mission Completed", missionName, 2.5f, 1, completedMission);

			// Chunks go straight into chunksManager. Every other reward except none goes to
			// resourcesPage under the capitalised name.
			if(missions[num].reward == rewardType.chunks){
				chunksManager.chunks += missions[num].rewardQuantity;
			}else if(missions[num].reward != rewardType.none){
				resourcesPage.resource.addResource(newString, missions[num].rewardQuantity);
			}

			if(missions[num].reward != rewardType.none){
				// The reward notice is delayed 4.5 seconds, after the 2.5-second "completed"
				// notification.
				StartCoroutine(delayNotifyReward(num, newString, missions[num].rewardQuantity));
			}
		}else{
			return;
		}
	}

	IEnumerator delayNotifyReward(int num, string result, int quantity){
		yield return new WaitForSeconds(4.5f);
		notificationManager.notify.showNotification("+" + quantity + " " + result, 2, null, false);
	}

	/// <summary>
	/// Only stored data is cleared. savedMissions in memory stays as it is until the next
	/// LoadMissions.
	/// </summary>
	public void deleteAllData(){
		saveManager.DeleteKey(PLAYER_PREFS_KEY_V1);
		saveManager.DeleteKey(PLAYER_PREFS_KEY_V2);
	}

	/// <summary>
	/// Returns 0 for an unknown name or a mission that doesn't need the NPC. It returns 1 when the
	/// NPC is needed but progress is short, and 2 when progress is full and the NPC return is still
	/// pending.
	/// </summary>
	public int currentMissionNeedsNPCCompletion(string name){//0 = no, 1 = first time, 2 = finish
		for(int i = 0; i < savedMissions.Length; i++){
			if(savedMissions[i].name == name){
				if(savedMissions[i].currentProgress >= savedMissions[i].progressNeeded && savedMissions[i].requiresReturnToNPC){
					return 2;
				}else if(savedMissions[i].requiresReturnToNPC){
					return 1;
				}else{
					return 0;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Unlike the update methods, this does not add progress. It completes the mission whenever
	/// progress already meets the target, whether or not a return to the NPC is required.
	/// </summary>
	public void applyCompletedMission(string id){
		for(int i = 0; i < savedMissions.Length; i++){
			if(savedMissions[i].progressId == id){
				if(savedMissions[i].currentProgress > savedMissions[i].progressNeeded){
					savedMissions[i].currentProgress = savedMissions[i].progressNeeded;
				}
				
				if(savedMissions[i].currentProgress >= savedMissions[i].progressNeeded){
					setCompletePref(savedMissions[i].name);
					applyReward(savedMissions[i].name);
					removeSavedMission(savedMissions[i].name);
					saveMissions();
					return;
				}else if(savedMissions[i].requiresReturnToNPC){
					return;
				}else{
					i = savedMissions.Length;
					saveMissions();
				}
			}
		}
	}

	/// <summary>
	/// The success event fires before the pref is set, and it fires even if no catalogue entry
	/// matches. The pref set belongs to the first match, planet list first.
	/// </summary>
	void setCompletePref(string curName){
		missionSucceededEvent.Invoke(curName);

		for(int i = 0; i < sideMissions.Length; i++){
			if(sideMissions[i].name == curName){
				saveManager.SetInt(sideMissions[i].completedPref, 1);
				return;
			}
		}

		for(int j = 0; j < stationMissions.Length; j++){
			if(stationMissions[j].name == curName){
				saveManager.SetInt(stationMissions[j].completedPref, 1);
				return;
			}
		}
	}

	/// <summary>
	/// A name in neither catalogue logs an error and counts as not completed.
	/// </summary>
	public bool isMissionCompleted(string nme){
		for(int i = 0; i < sideMissions.Length; i++){
			if(sideMissions[i].name == nme){
				return saveManager.GetInt(sideMissions[i].completedPref) == 1;
			}
		}

		for(int j = 0; j < stationMissions.Length; j++){
			if(stationMissions[j].name == nme){
				return saveManager.GetInt(stationMissions[j].completedPref) == 1;
			}
		}

		Debug.LogError("Did not find mission: " + nme + ". Returning complete state as false.");

		return false;
	}

	/// <summary>
	/// Each removal replaces the array and shifts the indices. Resetting i to -1 restarts the scan
	/// at 0, and the loop ends once no multiple-choice records remain.
	/// </summary>
	void checkForRemovableMissions(){
		for(int i = 0; i < savedMissions.Length; i++){
			if(savedMissions[i].multipleChoiceMission){
				removeSavedMission(savedMissions[i].name);
				i = -1;
			}
		}
	}

	/// <summary>
	/// Returns null rather than an empty array when no missions are loaded.
	/// </summary>
	public string[] getAllActiveMissionNames(){
		if(savedMissions != null){
			string[] arr = new string[savedMissions.Length];
			for(int i = 0; i < arr.Length; i++){
				arr[i] = savedMissions[i].name;
			}

			return arr;
		}else{
			return null;
		}
	}

	/// <summary>
	/// Planet missions fill the first slots and station missions follow, offset by the planet
	/// count.
	/// </summary>
	public sideMission[] getAllMissions(){
		sideMission[] arr = new sideMission[sideMissions.Length + stationMissions.Length];
		for(int i = 0; i < sideMissions.Length; i++){
			arr[i] = sideMissions[i];
		}

		for(int j = 0; j < stationMissions.Length; j++){
			arr[j + sideMissions.Length] = stationMissions[j];
		}

		return arr;
	}
}
