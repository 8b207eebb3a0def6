/*
 * The singleton panel that shows side mission offers, completions and multiple-choice questions.
 * showNewSideMission asks the manager about completion: 2 switches to the completion view, 1 only
 * clears the NPC's showing flag, and any other value shows the offer with its cost and reward.
 * Accepting deducts chunks, calls the NPC's setDecision, and then either closes the panel or moves
 * on to the question. finishMission and a correct answer complete through the manager, while a
 * wrong answer fails the mission and fires the failure event. Opening or closing the panel toggles
 * player movement and aim after 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class sideMissionUI : MonoBehaviour {

	public static sideMissionUI ui;
	public GameObject panel;

	public Text title;
	public Text description;
	public Text reward;
	public Text cost;

	public GameObject declineButton;
	public GameObject acceptButton;
	public GameObject completeButton;
	//for multiple choice
	public GameObject choice1Button;
	public Text choice1Text;
	public GameObject choice2Button;
	public Text choice2Text;
	public GameObject choice3Button;
	public Text choice3Text;

	public Button m_CompleteButtonUnity;

	/// <summary>
	/// Mirrors the panel's active state as set by setPanelState.
	/// </summary>
	internal bool inUse;

	/// <summary>
	/// While set, closing the panel removes the saved mission, so leaving an open question abandons
	/// the mission.
	/// </summary>
	private bool showingMultipleChoice;

	/// <summary>
	/// The chunks taken on accept; the completion view sets it to 0.
	/// </summary>
	private int currentCost;
	private string curProgressId = string.Empty;

	private sideMissionNPC targetNpc;
	private sideMissionManager.sideMission curMission;

	// Use this for initialization
	void Start () {
		ui = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showNewSideMission(sideMissionManager.sideMission mission,sideMissionNPC npc)
	{
		int needComplete = sideMissionManager.manager.currentMissionNeedsNPCCompletion (mission.name);

		if(needComplete==2)
		{
			showCompleteSideMission(mission,npc);
			return;
		}else if(needComplete==1)
		{
			npc.setShowingMessage(false);
			return;
		}else if(needComplete==0)
		{
		
		}

		targetNpc = npc;

		title.text = mission.name;
		description.text = mission.description;
		curProgressId = mission.progressId;
		// Builds the reward label from the enum name with only its first character uppercased; a
		// value named gem would display as "Gem".
		string str = mission.reward.ToString();
		char[] cArray = str.ToCharArray();
		string language = string.Empty;
		for(int i=0;i<cArray.Length;i++)
		{
			if(i==0)
			{
				string cap = cArray[i].ToString().ToUpper();
				language+=cap;
			}else{
				language+=cArray[i];
			}
		}
		
		// The cost line and the chunks sidebar appear only for a positive cost.
		if(mission.cost>0)
		{
			cost.text = "Cost: "  + mission.cost + " Chunks";
			chunksSidebar.bar.showChunksBar();
		}else{
			cost.text = string.Empty;
		}
		currentCost = mission.cost;

		if(mission.reward!=sideMissionManager.rewardType.none)
		{
		reward.text = "Reward: " + mission.rewardQuantity + " " + language;
		}else{
		reward.text = string.Empty;
		}

		curMission = mission;

		setPanelState(true);
		// Passing false shows the decline and accept buttons and hides complete.
		setButtonState(false);
	}

	public void showCompleteSideMission(sideMissionManager.sideMission mission,sideMissionNPC npc)
	{
		// Multiple-choice missions skip the completion text and go straight to the question, with
		// curMission and the progress id stored first.
		if(mission.multipleChoiceMission)
		{
			targetNpc = npc;
			curMission = mission;
			curProgressId = mission.progressId;
			setPanelState(true);
			showMultipleChoice();
			return;
		}


		targetNpc = npc;
		title.text = mission.name;
		description.text = mission.completedDescription;
		string str = mission.reward.ToString();
		char[] cArray = str.ToCharArray();
		string language = string.Empty;
		for(int i=0;i<cArray.Length;i++)
		{
			if(i==0)
			{
				string cap = cArray[i].ToString().ToUpper();
				language+=cap;
			}else{
				language+=cArray[i];
			}
		}

		cost.text = string.Empty;
		currentCost = 0;
		curProgressId = mission.progressId;
		if(mission.reward!=sideMissionManager.rewardType.none)
		{
		reward.text = "Reward: " + mission.rewardQuantity + " " + language;
		}else{
		reward.text = string.Empty;
		}

		setPanelState(true);
		// Passing true shows only the complete button and gives it selection, for controller
		// navigation.
		setButtonState(true);
	}

	/// <summary>
	/// The coroutine re-enables player movement 0.2 seconds after closing and disables it 0.2
	/// seconds after opening. The mouse override is changed only when a keyboard is in use.
	/// </summary>
	public void setPanelState(bool state)
	{
		inUse = state;
		panel.SetActive(state);

		if(controllerTypeManager.usingKeyboard)
		{
			mouseManager.manager.setOverrideState(state);
		}

		if(state)
		{
			sfxManager.sfx.PlayOneShotName("uiTab");
			StartCoroutine(delayControl(false));

		}else{
			sfxManager.sfx.PlayOneShotName("uiSelect");
			StartCoroutine(delayControl(true));

		}

		if(!state)
		{
			chunksSidebar.bar.hideChunksBar();
		}
	}

	/// <summary>
	/// Needs playerControls.player to exist when the delay ends.
	/// </summary>
	IEnumerator delayControl(bool state)
	{
		yield return new WaitForSeconds(0.2f);
		playerControls.player.GetComponent<playerControls>().playerCanMove(state);
		playerControls.player.GetComponent<playerControls>().playerCanAim(state);
	}

	public void pressedClose()
	{
		if(showingMultipleChoice)
		{
			sideMissionManager.manager.removeSavedMission(curMission.name);
		}

		declinedMission();

	}

	public void acceptedMission()
	{
		// With a cost of 50, holding 80 chunks leaves 30 and continues; holding 30 declines the
		// mission and shows a notification without deducting anything.
		if(currentCost > 0)
		{
			if(chunksManager.chunks>=currentCost)
			{
				chunksManager.chunks-=currentCost;
			}else{
				declinedMission();
				notificationManager.notify.showNotification("Can't afford to accept!",1.5f,null,false);
				sfxManager.sfx.PlayOneShotName("uiPositive");
				return;
			}
		}

		if(targetNpc)
		{
			targetNpc.setDecision(true);
		}

		// A multiple-choice mission that needs no return visit keeps the panel open and shows the
		// question right away.
		if(!curMission.multipleChoiceMission)
		{
			setPanelState(false);
		}else{
			if(!curMission.requiresReturnToNPC)
			{
				//when we need to do the multiple choice right away...
				showMultipleChoice();
			}else{
				setPanelState(false);
			}
		}
	}

	public void declinedMission()
	{
		if(targetNpc)
		{
			targetNpc.setDecision(false);
		}

		setPanelState(false);
	}

	void setButtonState(bool forComplete)
	{
		declineButton.SetActive(!forComplete);
		acceptButton.SetActive(!forComplete);
		completeButton.SetActive(forComplete);
		if(forComplete)
		{
			m_CompleteButtonUnity.Select();
		}
	}

	/// <summary>
	/// Closes the panel, disables the NPC and applies completion by progress id, then clears the
	/// NPC and id so a later call cannot reuse them.
	/// </summary>
	public void finishMission()
	{
		setPanelState(false);
		//pass something to the npc to turn it off
		if(targetNpc)
		{
			targetNpc.applyDisableNPC();
		}
		sideMissionManager.manager.applyCompletedMission(curProgressId);
		curProgressId = string.Empty;
		targetNpc = null;
	}

	void showMultipleChoice()
	{
		showingMultipleChoice = true;
		declineButton.SetActive(false);
		acceptButton.SetActive(false);
		completeButton.SetActive(false);

		choice1Text.text = curMission.choice1Answer;
		choice2Text.text = curMission.choice2Answer;
		choice3Text.text = curMission.choice3Answer;
		reward.text = string.Empty;

		setChoiceButtonState(true);

		description.text = curMission.multipleChoiceQuestion;

	}

	/// <summary>
	/// Choice 1 is hidden whenever its text is empty, while choices 2 and 3 always follow the given
	/// state.
	/// </summary>
	void setChoiceButtonState(bool state)
	{
		if(choice1Text.text!=string.Empty)
		{
		choice1Button.SetActive(state);
		}else{
		choice1Button.SetActive(false);
		}
		choice2Button.SetActive(state);
		choice3Button.SetActive(state);
	}

	/// <summary>
	/// On a correct answer, setToForceComplete is called before the completion-checked progress
	/// update. Both paths hide the choices and clear showingMultipleChoice first.
	/// </summary>
	public void applyChoice(int num)
	{
		setChoiceButtonState(false);
		showingMultipleChoice = false;

		if(num==curMission.correctAnswer)
		{
			Debug.Log(curProgressId);
			sideMissionManager.manager.setToForceComplete();
			sideMissionManager.manager.updateMissionProgressWithCompleteCheck(curProgressId);
			setPanelState(false);
			if(targetNpc)
			{
				targetNpc.applyDisableNPC();
			}
			curProgressId = string.Empty;
			targetNpc = null;
		}else{
			failedSideMission();
		}
	}

	/// <summary>
	/// applyChoice clears showingMultipleChoice before calling here, so pressedClose skips its
	/// removeSavedMission step after curMission has been set to null.
	/// </summary>
	public void failedSideMission()
	{
			sideMissionManager.manager.removeSavedMission(curMission.name);
			notificationManager.notify.showNotification("Mission Failed: " + curMission.name,1.5f,null,false);
			sideMissionManager.missionFailedEvent.Invoke(curMission.name);
			sfxManager.sfx.PlayOneShotName("uiPositive");
			curMission = null;
			curProgressId = string.Empty;
			pressedClose();
	}

}
