using UnityEngine;
using System.Collections;

/// <summary>
/// The sun seen from the ship: it takes the current system's colour (starmapManager.sunColor),
/// goes out and comes back in the new colour on a jump to another system, and falls away on the
/// way down to a planet or station.
/// </summary>
public class sunManager : MonoBehaviour {

	/// <summary>
	/// Shown in place of the sun when the ship heads for the station.
	/// </summary>
	public GameObject stationModel;

	Vector3 fullScale;

	void Awake () {
		fullScale = transform.localScale;
	}

	/// <summary>
	/// Applied at the end of the frame, after the star selection has set the colour.
	/// </summary>
	public void updateSunColor () {
		StartCoroutine(applyColor());
	}

	IEnumerator applyColor () {
		yield return new WaitForEndOfFrame();
		Renderer sun = GetComponent<Renderer>();
		if (sun) sun.material.color = starmapManager.sunColor;
	}

	/// <summary>
	/// Through the jump (about six seconds) the sun is gone; the new system's sun then grows back.
	/// </summary>
	public void fullWarpAnimation () {
		StartCoroutine(warp(true));
	}

	public void planetWarpAnimation () {
		StartCoroutine(warp(false));
	}

	public void setToStation () {
		if (stationModel) stationModel.SetActive(true);
	}

	IEnumerator warp (bool comeBack) {
		yield return StartCoroutine(scaleTo(Vector3.zero));
		if (comeBack) {
			yield return new WaitForSeconds(5f);
			updateSunColor();
			yield return StartCoroutine(scaleTo(fullScale));
		}
	}

	IEnumerator scaleTo (Vector3 target) {
		Vector3 from = transform.localScale;
		for (float t = 0f; t < 1f; t += Time.deltaTime) {
			transform.localScale = Vector3.Lerp(from, target, t);
			yield return null;
		}
		transform.localScale = target;
	}
}
