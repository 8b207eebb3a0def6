using UnityEngine;
using System.Collections;

/// <summary>
/// The planet's weather: one of the weather objects (its particles and an AudioSource), picked from
/// the planet seed, or none. It is turned off in tunnels, pods and on leaving, and on again outside;
/// story planets choose theirs through staticWeather.
/// </summary>
public class weatherManager : MonoBehaviour {

	public static weatherManager weatherSys;

	public GameObject[] weathers;

	/// <summary>
	/// Seconds before the weather's sound starts when it is turned on (10 while the pod descends).
	/// </summary>
	public float audioDelay;

	// -2: not picked yet for this scene; -1: no weather.
	int current = -2;

	void Awake () {
		weatherSys = this;
	}

	void OnLevelWasLoaded (int level) {
		current = -2;
	}

	public void turnOnWeather () {
		if (current == -2) {
			// The same planet always gets the same weather; one slot in weathers.Length + 1 is clear.
			int n = weathers.Length + 1;
			current = (saveManager.GetInt("currentPlanetSeed") % n + n) % n - 1;
		}
		showWeather(current);
	}

	public void turnOffWeather () {
		showWeather(-1);
	}

	/// <summary>
	/// A story planet's own weather, or none.
	/// </summary>
	public void staticPlanetWeather (bool state) {
		if (state) {
			turnOnWeather();
		}
		else {
			turnOffWeather();
		}
	}

	/// <summary>
	/// The weather object of that name becomes this planet's weather.
	/// </summary>
	public void setSpecificWeather (string weatherName) {
		current = -1;
		for (int i = 0; i < weathers.Length; i++) {
			if (weathers[i].name == weatherName) {
				current = i;
			}
		}
		showWeather(current);
	}

	void showWeather (int num) {
		StopAllCoroutines();
		for (int i = 0; i < weathers.Length; i++) {
			weathers[i].SetActive(i == num);
			AudioSource sound = weathers[i].GetComponent<AudioSource>();
			if (sound) {
				sound.Stop();
				if (i == num) {
					StartCoroutine(delaySound(sound));
				}
			}
		}
	}

	IEnumerator delaySound (AudioSource sound) {
		yield return new WaitForSeconds(audioDelay);
		sound.Play();
	}
}
