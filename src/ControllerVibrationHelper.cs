using UnityEngine;

/// <summary>
/// Controller rumble. Keeps the strength and the time left of the current rumble while the
/// vibration option is on; the plug-in stand-in has no motor to drive, so nothing reads it out yet.
/// </summary>
public class ControllerVibrationHelper : MonoBehaviourSingleton<ControllerVibrationHelper> {

	float m_Strength;
	float m_TimeLeft;

	/// <summary>
	/// Rumbles at a_Strength (0 to 1) for a_Length seconds, replacing any rumble still running.
	/// </summary>
	public void DoVibration (float a_Strength, float a_Length) {
		if (optionsManager.vibrationValue == 0) {
			return;
		}
		m_Strength = a_Strength;
		m_TimeLeft = a_Length;
	}

	void Update () {
		// Real time, so a rumble also ends while the game is paused.
		if (m_TimeLeft > 0f) {
			m_TimeLeft -= Time.unscaledDeltaTime;
			if (m_TimeLeft <= 0f) {
				m_Strength = 0f;
			}
		}
	}
}
