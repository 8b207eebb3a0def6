using UnityEngine;

/// <summary>
/// Analytics reporting. Stand-in for the analytics service: it sends nothing, only logs the event.
/// </summary>
public class GoogleAnalytics : MonoBehaviour {

	public static GoogleAnalytics analytics;

	void Awake () {
		analytics = this;
	}

	/// <summary>
	/// Reports the install once the player's save data has loaded.
	/// </summary>
	public void TriggerGameInstalledInfo () {
		Debug.Log ("Analytics: game installed");
	}
}
