using UnityEngine;

public class disableFader : MonoBehaviour {


	// Use this for initialization
	void Start () {
		// Fades the screen in when this object starts.
		if ( faderManager.fader != null ) {
			faderManager.fader.doFadeIn ();
		}
	}
}
