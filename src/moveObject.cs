/*
 * Moves this object, or an optional target, from where it stands when the move begins to
 * endPosition over transitionTime seconds, after a delay. The move can use world or local space
 * and invokes finishedMoveEvent at the end. It starts in Start unless requiresActivation is set,
 * in which case callEvent starts it once.
 */
using UnityEngine;
using System.Collections;

public class moveObject : MonoBehaviour {

	public float delay;
	public Vector3 endPosition;
	public float transitionTime = 1;
	public bool useLocalPosition;
	public bool requiresActivation;

	Vector3 origPos;
	float goTime;

	[Header("Not required to set a target.")]
	public Transform target;

	public UnityEngine.Events.UnityEvent finishedMoveEvent;

	void Start () {
		if (!requiresActivation) {
			used = true;
			StartCoroutine(doMoveObject());
		}
	}

	IEnumerator doMoveObject () {
		yield return new WaitForSeconds(delay);
		if (!useLocalPosition) {
			if (!target) {
				origPos = transform.position;
			} else {
				origPos = target.transform.position;
			}
		} else {
			if (!target) {
				origPos = transform.localPosition;
			} else {
				origPos = target.transform.localPosition;
			}
		}
		// goTime rises from 0 toward 1, so a transitionTime of 2 adds about half per second. Lerp
		// clamps values past 1, so the last frame lands exactly on endPosition.
		while (goTime < 1) {
			goTime += Time.deltaTime / transitionTime;
			if (!useLocalPosition) {
				if (!target) {
					transform.position = Vector3.Lerp(origPos, endPosition, goTime);
				} else {
					target.transform.position = Vector3.Lerp(origPos, endPosition, goTime);
				}
			} else {
				if (!target) {
					transform.localPosition = Vector3.Lerp(origPos, endPosition, goTime);
				} else {
					target.transform.localPosition = Vector3.Lerp(origPos, endPosition, goTime);
				}
			}
			yield return new WaitForEndOfFrame();
		}

		if (finishedMoveEvent != null) { 
			finishedMoveEvent.Invoke();
		}
	}

	/// <summary>
	/// Also set in Start, so callEvent cannot start a second move.
	/// </summary>
	bool used;
	
	public void callEvent () {
		if (!used) {
			used = true;
			StartCoroutine(doMoveObject());
		}
	}
}
