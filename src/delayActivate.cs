/*
 * After startDelay, switches a target object on and, if timeOnScreen is positive, switches it off
 * again after that many seconds. The timer runs once from Start, or on every enable when
 * useOnEnable is set.
 */
using UnityEngine;
using System.Collections;

public class delayActivate : MonoBehaviour {

	public GameObject activateObject;
	public float startDelay;
	public bool useOnEnable;

	public float timeOnScreen = 10;

	// Use this for initialization
	void Start () {
		if ( ! useOnEnable ) {
			StartCoroutine ( delay () );
		}
	}

	void OnEnable () {
		if ( useOnEnable ) {
			StartCoroutine ( delay () );
		}
	}

	private IEnumerator delay () {

		yield return new WaitForSeconds ( startDelay );

		if ( activateObject ) {
			activateObject.SetActive ( true );

			// A zero or negative timeOnScreen leaves the object on.
			if ( timeOnScreen > 0 ) {

				yield return new WaitForSeconds ( timeOnScreen );

				// Checked again because the object may have been destroyed during the wait.
				if ( activateObject ) {
					activateObject.SetActive ( false );
				}
			}
		}
	}
}
