/*
 * Checks the planet temperature each time it is enabled and decides whether the player lacks the
 * matching resistance. It skips this check in the training and station scenes. Under bad
 * conditions, Update shows a warning dialogue once and then deals 1 damage to the playerHealth on
 * this object every 1.1 s, unless the player is invincible.
 */
using UnityEngine;
using System;

public class conditionManager : MonoBehaviour {
	
	public string npcName = "meow.2"; // Used for getting correct dialogue avatar
	public RenderTexture avatar;
	public string dialogue = "Conditions are too harsh! Leave this planet immediately!";
	public AudioClip dialogueSound;
	
	private bool badConditions = false;
	private bool shownMessage = false;
	private float conditionCounter = 0f;
	
	private playerHealth health;
	
	// Use this for initialization
	void OnEnable () {
		health = this.GetComponent<playerHealth>();
		// Starting at the threshold means the first Update under bad conditions shows the warning
		// and deals damage at once, with no 1.1 s delay.
		this.conditionCounter = 1.1f;
		this.badConditions = false;
		this.shownMessage = false;
		
		float curTemp = atmosphereManager.planetTemperature;
		String curScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		// Do not activate in training or station
		if (curScene != "training" && curScene != "genStation") {
			// The bands are half-open and do not overlap, so at most one applies. Temperatures
			// from -100 up to 400, below -400, or at 1600 and above never count as bad. For
			// example, -300 without extremeColdResistance sets badConditions.
			if (curTemp >= -400f && curTemp < -250f) { // Extreme Cold
				if (saveManager.GetInt("extremeColdResistance") == 0) {
					this.badConditions = true;
				}
			}
			
			if (curTemp >= -250f && curTemp < -100f) { // Cold
				if (saveManager.GetInt("coldResistance") == 0) {
					this.badConditions = true;
				}
			}
			
			if (curTemp >= 400f && curTemp < 1000f) { // Heat
				if (saveManager.GetInt("heatResistance") == 0) {
					this.badConditions = true;
				}
			}
			
			if (curTemp >= 1000f && curTemp < 1600f) { // Extreme Heat
				if (saveManager.GetInt("extremeHeatResistance") == 0) {
					this.badConditions = true;
				}
			}
		}
		else {
			this.badConditions = false;
		}
	}
	
	void Update () {
		// Invincibility pauses the counter without resetting it, so damage resumes from where the
		// count left off.
		if (!playerHealth.invincible) {
			if (this.badConditions) {
				this.conditionCounter += Time.deltaTime;
				if (this.conditionCounter >= 1.1f) {
					// The dialogue appears only once per enable, but the damage repeats on every
					// tick.
					if (!this.shownMessage) {
						this.shownMessage = true;
						
						npcDialogue.dialogue.showDialogue(this.avatar, this.npcName, this.dialogue, 10f, this.dialogueSound);
					}
					
					this.conditionCounter = 0f;
					if (this.health) {
						this.health.gotHit(1f);
					}
				}
			}
		}
	}
}
