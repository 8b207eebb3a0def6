using UnityEngine;

/// <summary>
/// Rich presence shown to the player's friends on the console. Stand-in for the platform service:
/// it only logs the state it is given.
/// </summary>
public class gamePresence {

	public enum PresenceID { MAIN_MENU, PLAYING_GAME }

	public static void UpdatePresence (PresenceID a_Presence) {
		Debug.Log ("Presence: " + a_Presence);
	}
}
