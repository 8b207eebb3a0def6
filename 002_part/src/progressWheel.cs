using UnityEngine;

/// <summary>
/// Hold-to-confirm wheel: fills over the time given, then tells the object that started it
/// through progressWheelFinished(true); a stop before that sends progressWheelFinished(false).
/// </summary>
public class progressWheel : MonoBehaviour {

	public static progressWheel wheel;

	/// <summary>
	/// The wheel's graphic, shown while filling and scaled from 0 to 1 with the progress.
	/// </summary>
	public RectTransform fill;

	GameObject target;
	float fillTime;
	float progress;
	bool filling;

	void Awake () {
		wheel = this;
	}

	public void startProgressWheel (float a_Time, GameObject a_Target) {
		target = a_Target;
		fillTime = a_Time;
		progress = 0f;
		filling = true;
		fill.localScale = Vector3.zero;
		fill.gameObject.SetActive (true);
	}

	void Update () {
		if (filling) {
			progress += Time.deltaTime / fillTime;
			fill.localScale = Vector3.one * Mathf.Clamp01 (progress);
			if (progress >= 1f) {
				stopProgressWheel (true);
			}
		}
	}

	/// <summary>
	/// Ignored when the wheel is not filling, since callers send a stop on every button release.
	/// </summary>
	public void stopProgressWheel (bool a_Finished) {
		if (!filling) {
			return;
		}
		filling = false;
		fill.gameObject.SetActive (false);
		target.SendMessage ("progressWheelFinished", a_Finished, SendMessageOptions.DontRequireReceiver);
	}
}
