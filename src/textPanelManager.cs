/*
 * Singleton text panel that shows a title and types out a description one character at a time. A
 * show call opens it only when it is closed and no NPC dialogue is active. setState toggles the
 * visuals and, when needed, player movement, aiming and the mouse override. closePanel stops
 * typing, clears the text and tells any return object that the panel closed. Update closes the
 * panel on Cancel or whenever time is nearly paused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class textPanelManager : MonoBehaviourSingleton<textPanelManager> {

	public static textPanelManager panel
	{
		get { return MonoBehaviourSingleton<textPanelManager>.Instance;}
	}

	public Text titleText;
	public Text descriptionText;
	public Text checkText;

	/// <summary>
	/// completeTyping only sets doComplete while typing is true; typeText then skips its
	/// per-character delays.
	/// </summary>
	bool typing = false;
	bool doComplete = false;
	IEnumerator typeEnum;
	public GameObject bg;
	public GameObject titleTab;
	public GameObject closeTab;

	internal bool inUse;

	GameObject returnObj;

	Rewired.Player player;
	// Use this for initialization
	void Start () {
		// Closing at start hides the panel and makes sure player control is not left locked.
		closePanel();
		if(Rewired.ReInput.isReady)
		{
			player = Rewired.ReInput.players.GetPlayer(0);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(inUse)
		{
			if(player != null)
			{
				if(player.GetButtonDown("Cancel"))
				{
					closePanel();
				}
			}
			else if(Rewired.ReInput.isReady)
			{
				player = Rewired.ReInput.players.GetPlayer(0);
			}
				

			//failsafe
			if(Time.timeScale < 0.1f)
				closePanel();
		}
	}
	float inUseCounter = 0.0f;
	public void showPanelText(string title, string text)
	{
		if(npcDialogue.dialogue)
		{
			if(npcDialogue.dialogueActive)
				return;
		}

		// A request made while the panel is open is dropped, not queued, and the shown text stays.
		if(!inUse)
		{
			toolTipManager.forceOff = true;
			inUseCounter = 0.0f;
			inUse = true;
			titleText.text = title;
			descriptionText.text = string.Empty;
			setState(true);
			typeEnum = typeText(text);
			StartCoroutine(typeEnum);
		}
	}

	public void showPanelTextWithReturn(string title, string text, GameObject obj)
	{
		if(npcDialogue.dialogue)
		{
			if(npcDialogue.dialogueActive)
				return;
		}

		if(!inUse)
		{
			returnObj = obj;
			toolTipManager.forceOff = true;
			inUseCounter = 0.0f;
			inUse = true;
			titleText.text = title;
			descriptionText.text = string.Empty;
			setState(true);

			typeEnum = typeText(text);
			StartCoroutine(typeEnum);
		}
	}

	public void closePanel()
	{
		// BroadcastMessage reaches the object and its children, and DontRequireReceiver allows
		// none of them to handle receiveCloseEvent.
		if(returnObj)
		{
			returnObj.BroadcastMessage("receiveCloseEvent", SendMessageOptions.DontRequireReceiver);
			returnObj = null;
		}
		toolTipManager.forceOff = false;
		if(typeEnum != null)
			StopCoroutine(typeEnum);
		inUseCounter = 0.0f;
		inUse = false;
		typing = false;
		doComplete = false;
		titleText.text = string.Empty;
		descriptionText.text = string.Empty;

		setState(false);
	}

	public void completeTyping()
	{
		if(typing)
			doComplete = true;
	}

	void setState(bool state)
	{
		bg.SetActive(state);
		titleTab.SetActive(state);
		closeTab.SetActive(state);

		titleText.enabled = state;
		descriptionText.enabled = state;
		// Opening with a controller leaves movement and mouse as they are, but closing always
		// restores them.
		if(controllerTypeManager.usingKeyboard || !state)
		{
			if(playerControls.player != null)
			{
				playerControls.player.GetComponent<playerControls>().playerCanMove(!state);
				playerControls.player.GetComponent<playerControls>().playerCanAim(!state);
			}

			mouseManager.manager.setOverrideState(state);
		}

	}
	IEnumerator typeText(string txt)
	{

		checkText.text = txt;
		// Waiting one frame lets the hidden checkText lay out the string, so its wrapped line
		// breaks can be read.
		yield return new WaitForEndOfFrame();
		int totalLines = checkText.cachedTextGenerator.lineCount;

		string[] allLines = new string[totalLines];

		for(int i = 0; i < allLines.Length; i++)
		{

			// Each line runs from its start index to the next line's start; the last runs to the
			// end. For a 20-character text with lines at 0 and 12, the lengths are 12 and 8.
			if(i < allLines.Length - 1)
			{
				allLines[i] = txt.Substring(checkText.cachedTextGenerator.lines[i].startCharIdx, 
					checkText.cachedTextGenerator.lines[i+1].startCharIdx - checkText.cachedTextGenerator.lines[i].startCharIdx);
			}
			else
			{
				allLines[i] = txt.Substring(checkText.cachedTextGenerator.lines[i].startCharIdx, 
					(txt.Length - checkText.cachedTextGenerator.lines[i].startCharIdx));
			}
		}

		typing = true;
		string newString = string.Empty;
		for(int i = 0; i < allLines.Length; i++)
		{
			for(int a = 0; a < allLines[i].Length; a++)
			{
				newString += allLines[i][a];
				if(!doComplete)
				{
					// Spaces get no delay; other characters wait 0.0125 real seconds each, about
					// 80 per second, whatever the timeScale.
					if(allLines[i][a].ToString() != " ")
						yield return new WaitForSecondsRealtime(0.0125f);

				}

				descriptionText.text = newString;
			}

			//Newline
			newString += "\n";
			descriptionText.text = newString;
			yield return new WaitForEndOfFrame();

		}

		typing = false;
		doComplete = false;

	}

}
