/*
 * Plays timed encounter animations by sliding encounterParent between fixed local positions while
 * one entry of visualObjects is shown. doWarpAnimation and doPlanetEntrance first call clearAll,
 * which stops the tracked coroutine and hides every visual object, so only one tracked animation
 * runs at a time. doPlanetExit starts an untracked coroutine that clearAll cannot stop.
 */
using UnityEngine;
using System.Collections;

public class encounterVisuals : MonoBehaviour {
	public Transform encounterParent;
	public GameObject[] visualObjects;
	/// <summary>
	/// Holds the latest warp or entrance coroutine so clearAll can cancel it; exit coroutines are
	/// not stored here.
	/// </summary>
	private Coroutine visualRoutine;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void doWarpAnimation(float delay, int objectNum){
		clearAll ();
		// An objectNum of -1 leaves everything cleared and hidden, with no animation started.
		if (objectNum == -1) {
			return;
		}
		visualRoutine = StartCoroutine (warpAnimation(delay, objectNum));
	}

	public void doPlanetEntrance(float delay, int objectNum){
		clearAll ();
		if (objectNum == -1) {
			return;
		}
		visualRoutine = StartCoroutine (planetAnimationEntrance(delay, objectNum));
	}

	public void doPlanetExit(float delay){
		StartCoroutine (planetAnimationExit (delay));
	}

	IEnumerator warpAnimation(float delay, int objectNum){
		yield return new WaitForSeconds (delay);
		visualObjects [objectNum].SetActive (true);
		Vector3 startPos = new Vector3 (0, 2.5f, 300f);
		Vector3 endPos = new Vector3 (0, 2.5f, -100f);
		encounterParent.transform.localPosition = startPos;
		float goTime = 0f;
		while (goTime <= 1f) {
			// Dividing by 3 makes goTime reach 1 after about three seconds, giving a linear sweep
			// from z 300 to z -100.
			goTime += Time.deltaTime / 3f;
			encounterParent.transform.localPosition = Vector3.Lerp (startPos, endPos, goTime);
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds (2f);
		visualObjects [objectNum].SetActive (false);
	}

	IEnumerator planetAnimationEntrance(float delay, int objectNum){
		yield return new WaitForSeconds (delay);
		visualObjects [objectNum].SetActive (true);
		Vector3 startPos = new Vector3 (0, -5, 15f);
		Vector3 endPos = new Vector3 (0, 0.6f, 10f);
		encounterParent.transform.localPosition = startPos;
		float goTime = 0f;
		while (goTime <= 1f) {
			goTime += Time.deltaTime / 24f;
			// Lerping from the current position rather than startPos makes an ease-out: each frame
			// closes a growing fraction of the remaining gap. Lerp clamps t to 1, so the last pass
			// lands exactly on endPos.
			encounterParent.transform.localPosition = Vector3.Lerp (encounterParent.transform.localPosition, endPos, goTime);
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds (2f);
	}

	IEnumerator planetAnimationExit(float delay){
		yield return new WaitForSeconds (delay);
		Vector3 startPos = new Vector3 (0, 0.6f, 10f);
		Vector3 endPos = new Vector3 (0, -10f, -10f);
		encounterParent.transform.localPosition = startPos;
		float goTime = 0f;
		while (goTime <= 1f) {
			goTime += Time.deltaTime / 24f;
			encounterParent.transform.localPosition = Vector3.Lerp (encounterParent.transform.localPosition, endPos, goTime);
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds (2f);
	}

	void clearAll(){
		if (visualRoutine != null) {
			StopCoroutine (visualRoutine);
			visualRoutine = null;
		}
		// Every element must be assigned, since each one is deactivated.
		for (int a = 0; a < visualObjects.Length; a++) {
			visualObjects [a].SetActive (false);
		}
	}


}
