/*
 * Starts one coroutine per configured entry, each waiting its delay and then fading the shared
 * faderManager.fader in or out. Entries run independently, so every delay counts from Start; if no
 * fader exists when a delay ends, that entry does nothing.
 */
using UnityEngine;
using System.Collections;

public class automaticFade : MonoBehaviour {

	//script handles fade in to fade out on start
	public fade[] fades;

	void Start() {
		for(int i = 0; i < fades.Length; i++) {
			StartCoroutine(applyFade(fades[i].delay, fades[i].fadeType));
		}
	}

	IEnumerator applyFade(float delay, fadeTypes type) {
		yield return new WaitForSeconds(delay);

		if(faderManager.fader) {
			if(type == fadeTypes.fadeIn) {
				faderManager.fader.doFadeIn();
			}
			if(type == fadeTypes.fadeOut) {
				faderManager.fader.doFadeOut();
			}
		}
	}

	[System.Serializable]
	public class fade {
		public float delay;
		public fadeTypes fadeType;
	}

	[System.Serializable]
	public enum fadeTypes {fadeIn, fadeOut};
}
