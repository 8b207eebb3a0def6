using UnityEngine;

/// <summary>
/// Added by cutsceneManager to its own object: passes the cutscene's progressStart and
/// progressStop messages on to the progress wheel, which answers with progressWheelFinished.
/// </summary>
public class progressMessenger : MonoBehaviour {

	/// <summary>
	/// A one second hold, as skipScene uses. Without a wheel the skip happens at once, also as in
	/// skipScene.
	/// </summary>
	void progressStart (GameObject a_Target) {
		if (progressWheel.wheel) {
			progressWheel.wheel.startProgressWheel (1f, a_Target);
		} else {
			a_Target.SendMessage ("progressWheelFinished", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	void progressStop () {
		if (progressWheel.wheel) {
			progressWheel.wheel.stopProgressWheel (false);
		}
	}
}
