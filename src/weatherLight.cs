using UnityEngine;
using System.Collections;

/// <summary>
/// The planet's outdoor light; it fades in from dark when the pod opens.
/// </summary>
public class weatherLight : MonoBehaviour {

	public static weatherLight light;

	public float fadeTime = 2f;

	Light lightSource;
	float fullIntensity;

	void Awake () {
		light = this;
		lightSource = GetComponent<Light>();
		fullIntensity = lightSource.intensity;
	}

	public void fadeInLight () {
		StartCoroutine(fadeIn());
	}

	IEnumerator fadeIn () {
		float t = 0f;
		while (t < 1f) {
			t += Time.deltaTime / fadeTime;
			lightSource.intensity = Mathf.Lerp(0f, fullIntensity, t);
			yield return null;
		}
	}
}
