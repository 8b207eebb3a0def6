using UnityEngine;

/// <summary>
/// Hold-to-confirm wheel: grows from nothing to full size over the time given, then tells the
/// object that started it through progressWheelFinished(true); a stop before that sends
/// progressWheelFinished(false). It has no size while idle.
/// </summary>
public class progressWheel : MonoBehaviour {

	public static progressWheel wheel;

	GameObject target;
	float fillTime;
	float progress;
	bool filling;

	void Awake () {
		wheel = this;
		transform.localScale = Vector3.zero;
	}

	public void startProgressWheel (float a_Time, GameObject a_Target) {
		target = a_Target;
		fillTime = a_Time;
		progress = 0f;
		filling = true;
	}

	void Update () {
		if (filling) {
			progress += Time.deltaTime / fillTime;
			transform.localScale = Vector3.one * Mathf.Clamp01 (progress);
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
		transform.localScale = Vector3.zero;
		target.SendMessage ("progressWheelFinished", a_Finished, SendMessageOptions.DontRequireReceiver);
	}
}
