/*
 * Runs a boss intro once when the player first enters the trigger: it freezes the player, starts
 * the cutscene, starts the boss after bossStartDelay, and then spawns the boss bar and frees the
 * player.
 */
using UnityEngine;
using System.Collections;

public class wormBossCutscene : MonoBehaviour {

	public GameObject cutsceneManager;
	public GameObject boss;
	public bool activated;
	public bool needsSetActive;
	/// <summary>
	/// The boss bar appears bossStartDelay + cutsceneDelay - 2 seconds after the trigger, so the
	/// defaults give 2 + 8 = 10 seconds.
	/// </summary>
	public float cutsceneDelay = 10;
	public float bossStartDelay = 2;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		// Setting activated stops the player from restarting the sequence by re-entering the
		// trigger.
		if(other.tag == "Player" && !activated) {
			activated = true;
			StartCoroutine(doCutscene(other.gameObject));
		}
	}
	
	IEnumerator doCutscene(GameObject other) {
		if(needsSetActive) {
			boss.SetActive(true);
		}
		
		other.BroadcastMessage("playerCanMove", false, SendMessageOptions.DontRequireReceiver);
		cutsceneManager.SendMessage("startCutscene", SendMessageOptions.DontRequireReceiver);
		
		// Activate the boss after a sufficient amount of time
		yield return new WaitForSeconds(bossStartDelay);
		boss.SendMessage("startBoss", SendMessageOptions.DontRequireReceiver);
		
		// Delay until boss can be fought
		yield return new WaitForSeconds(cutsceneDelay - 2);
		
		// Spawn in the boss bar
		boss.SendMessage("createBossBar", SendMessageOptions.DontRequireReceiver);
		
		other.BroadcastMessage("playerCanMove", true, SendMessageOptions.DontRequireReceiver);
	}
}
