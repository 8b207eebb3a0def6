using UnityEngine;

/// <summary>
/// The light inside the pod; it goes out when the pod opens onto the planet.
/// </summary>
public class indoorLight : MonoBehaviour {

	public static indoorLight light;

	void Awake () {
		light = this;
	}

	public void turnOffIndoorLight () {
		GetComponent<Light>().enabled = false;
	}
}
