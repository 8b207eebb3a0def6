/*
 * Slides one text notification in from the top or bottom edge, holds it for a set time, then
 * slides it away and shows queued messages one by one in arrival order. showNotification either
 * shows a message at once or appends it to backup. doDelay ends the display and, after half a
 * second, showBackup passes the queue head back to showNotification and drops it. Update eases the
 * panel toward the Y that isActive and usingTop select.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class notificationManager : MonoBehaviourSingleton<notificationManager> {

	public Text notification;
	bool isActive;
	RectTransform rect;
	backupNotification [ ] backup;
	bool usingTop;
	float bottomY = -275f;
	float topY = 275f;
	float bottomActiveY = -200f;
	float topActiveY = 200f;

	public static notificationManager notify {
		get { return MonoBehaviourSingleton<notificationManager>.Instance; }
	}

	void Start () {
		//No notches
		float ratio = 1.7777778f * ( Screen.height * 1f ) / ( Screen.width * 1f );
		// Stretches the height ratio to 2r − 1. A 1920×1080 screen gives 1 and leaves the offsets
		// unchanged, while 1024×768 gives 1.333 → 1.667 and pushes the active Y to ±333.
		ratio += ratio - 1f;
		bottomActiveY *= ratio;
		topActiveY *= ratio;
		//Notches
		if ( isIphoneX ( ) ) {
			// Only the hidden offsets take this extra factor, since the active ones were scaled
			// above. At 2436×1125 the ratio is about 0.642, so active Y is ±128 and hidden Y is
			// about ±221.
			ratio *= 1.25f;
		}
		bottomY *= ratio;
		topY *= ratio;
		backup = new backupNotification [ 0 ];
		rect = GetComponent < RectTransform > ( );
	}

	bool isIphoneX ( ) {
		float deviceRatio = Screen.width * 1f / ( Screen.height * 1f ) * 9f;
		// Width over height times nine, rounded to one decimal. 2436×1125 gives 19.488 → 19.5 and
		// matches, while 1920×1080 gives 16.0 and does not.
		deviceRatio = Mathf.Round ( deviceRatio * 10f ) / 10f;
		//10/9 is 11.1 - iPhone X is higher as well as all other notched models so it's fine
		return ( deviceRatio == 19.5f );
	}

	void Update () {
		if ( !usingTop ) {
			if ( isActive ) {
				rect.localPosition = Vector3.Lerp ( rect.localPosition, new Vector3 ( -400f, bottomActiveY, 0 ), Time.deltaTime * 8 );
			}
			else {
				rect.localPosition = Vector3.Lerp ( rect.localPosition, new Vector3 ( -400f, bottomY, 0 ), Time.deltaTime * 4 );
			}
		}
		else {
			if ( isActive ) {
				rect.localPosition = Vector3.Lerp ( rect.localPosition, new Vector3 ( -400f, topActiveY, 0 ), Time.deltaTime * 8 );
			}
			else {
				rect.localPosition = Vector3.Lerp ( rect.localPosition, new Vector3 ( -400f, topY, 0 ), Time.deltaTime * 4 );
			}	
		}
	}

	public void showNotification ( string txt, float timeOnScreen, AudioClip sound = null, bool dir = false ) {
		
		if ( !isActive ) {
			usingTop = dir;
			if ( usingTop ) {
				rect.localPosition = new Vector3 ( -400f, topY, 0 );
			}
			else {
				rect.localPosition = new Vector3 ( -400f, bottomY, 0 );
			}
			isActive = true;
			notification.text = txt;
			if ( sound ) {
			}
			StartCoroutine ( doDelay ( timeOnScreen ) );
			
		}
		else {
			// While a message is showing, one equal to the visible text is dropped and anything
			// else is queued, even if the same text already waits in the queue.
			if ( txt != notification.text ) {
				addBackup ( txt, timeOnScreen, sound, dir );
			}
		}
		
	}

	void addBackup ( string txt, float timeOnScreen, AudioClip sound, bool dir ) {
		backupNotification [ ] temp = backup;
		backup = new backupNotification [ temp.Length + 1 ];
		for ( int i = 0; i < temp.Length; i++ ) {
			backup [ i ] = temp [ i ];
		}
		backupNotification backupNote = new backupNotification ( );
		backupNote.text = txt;
		backupNote.delay = timeOnScreen;
		backupNote.sound = sound;
		backupNote.top = dir;
		backup [ temp.Length ] = backupNote;
	}

	IEnumerator doDelay ( float amount ) {
		yield return new WaitForSeconds ( amount );
		isActive = false;
		//allow a slight delay to showing a second message
		if ( backup.Length > 0 ) {
			yield return new WaitForSeconds ( 0.5f );
			showBackup ( );
		}
	}

	void showBackup ( ) {
		showNotification ( backup [ 0 ].text, backup [ 0 ].delay, backup [ 0 ].sound, backup [ 0 ].top );
		if ( backup.Length > 1 ) {
			backupNotification [ ] temp = backup;
			backup = new backupNotification [ temp.Length - 1 ];
			for ( int i = 0; i < backup.Length; i++ ) {
				backup [ i ] = temp [ i + 1 ];
			}
		}
		else {
			backup = new backupNotification [ 0 ];
		}
	}

	public class backupNotification {
		public string text;
		public float delay;
		public AudioClip sound;
		public bool top;
	}

}
