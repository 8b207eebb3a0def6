/*
 * Stores the seed and starmap coordinates of one star button and passes mouse clicks or controller
 * selection of it to the starmap manager, unless an NPC dialogue is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class starmapStar : MonoBehaviour {


	public int seed;
	public Button button;
	private starmapManager.IntVector2 starPos;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Called when the star is placed; until then the seed is 0 and the map position unset, so
	/// clicks would report seed 0.
	/// </summary>
	public void setSolarInfo(int num, starmapManager.IntVector2 pos)
	{
		this.seed = num;
		this.starPos = pos;
	}

	public starmapManager.IntVector2 getMapPos()
	{
		return starPos;
	}

	public int getSeed()
	{
		return seed;
	}

	public void clickedOnStar()
	{
		if(!npcDialogue.dialogueActive)
			starmapManager.manager.starSelected(seed);
	}

	public void controllerSelectStar()
	{
		if(!npcDialogue.dialogueActive)
			starmapManager.manager.starControllerSelected(seed);
	}

	public void setUninteractable()
	{
		button.interactable = false;
	}

	public void setAsSelected()
	{
		// The button only takes UI focus in controller mode, so mouse users get no stuck
		// highlight.
		if(starmapController.controller.usingController)
			button.Select();
	}
		
}
