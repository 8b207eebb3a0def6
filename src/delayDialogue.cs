/*
 * Waits delayBeforeStart seconds after start, then passes each dialogue entry to npcDialogue
 * together with its on-screen time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class delayDialogue : MonoBehaviour {
	public bool delayBasedOnAudio;
	[System.Serializable]
	public class dialogueClass{
		public string name;
		public string text;
		public RenderTexture avatar;
		public float timeOnScreen;
		public AudioClip dialogueSound;
	}
	public dialogueClass[] dialogue;
	public float delayBeforeStart = 1f;

	// Use this for initialization
	void Start () {
		StartCoroutine (doDelay ());
	}

	IEnumerator doDelay(){
		yield return new WaitForSeconds (delayBeforeStart);
		for (int i = 0; i < dialogue.Length; i++) {
			float time = 0f;
			// With delayBasedOnAudio, the time is the clip length plus half a second, so a 3 s
			// clip stays 3.5 s, and a missing clip falls back to 1 s. The loop does not yield, so
			// every entry is handed over in the same frame.
			if (delayBasedOnAudio == true) {
				if (dialogue [i].dialogueSound != null) {
					time = dialogue [i].dialogueSound.length + 0.5f;
				} else {
					Debug.LogError ("No audioclip is attached to ''" + dialogue [i].text + "''! Can't determine delay time for dialogue!");
					time = 1f;
				}
			} else {
				time = dialogue [i].timeOnScreen;
			}
			npcDialogue.dialogue.showDialogue (dialogue [i].avatar, dialogue [i].name, dialogue [i].text, time,dialogue[i].dialogueSound);
		}
	}
}
