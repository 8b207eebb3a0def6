/*
 * Waits delay seconds after Start, then shows the two configured lines and the sound through the
 * shared fading notification, once per instance.
 */
using UnityEngine;
using System.Collections;

public class weaponAcquireText : MonoBehaviour{
	public float delay;

	public AudioClip acquireSound;

	public string topLine = "Weapon Acquired";
	public string bottomLine = "Weapon Name";

	public float timeOnScreen = 2.5f;
	public float fadeSpeed = 1;

	void Start () {
		StartCoroutine (delayShow ());
	}

	IEnumerator delayShow(){
		yield return new WaitForSeconds (delay);
		fadingNotification.notify.showNotification (topLine, bottomLine, timeOnScreen, fadeSpeed, acquireSound);
	}



}
