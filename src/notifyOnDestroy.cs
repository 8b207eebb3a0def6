/*
 * Holds a notification message, display time and sound set per object.
 */
using UnityEngine;

public class notifyOnDestroy : MonoBehaviour {

	public string notification;
	public float timeOnScreen = 1f;
	public AudioClip notificationSound;

	void OnDestroy ( ) {
	}
}
