using UnityEngine;

/// <summary>
/// Turns the weather off when the player goes in (turnsOn false: a cave or building entrance) or
/// on when the player comes out (turnsOn true). A checkpoint inside calls checkWeather so the
/// weather matches where the player restarts.
/// </summary>
public class weatherTrigger : MonoBehaviour {

	public bool turnsOn;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			checkWeather();
		}
	}

	public void checkWeather () {
		if (!weatherManager.weatherSys) return;

		if (turnsOn) {
			weatherManager.weatherSys.turnOnWeather();
		}
		else {
			weatherManager.weatherSys.turnOffWeather();
		}
	}
}
