/*
 * Fades a full-screen Image's alpha toward 0 or 1 at fadeSpeed per second, blocking raycasts while
 * fading out or opaque, and can fade out and then load a scene. The first instance with makeStatic
 * becomes fader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class faderManager : MonoBehaviour {
	public static faderManager fader;

	public bool fadeInAutomatically;
	public float fadeSpeed;

	public bool startFaded = false;
	public bool makeStatic = false;

	float alpha;

	Image img;

	bool fadingIn;
	bool fadingOut;

	/// <summary>
	/// True if it's doing a fade in or fade out
	/// </summary>
	/// <value><c>true</c> if this instance is doing fade; otherwise, <c>false</c>.</value>
	public bool IsDoingFade { get { return fadingIn || fadingOut; } }

	void Start(){
		// fader == false uses Unity's object null check, so a fader that is already set is kept.
		if (makeStatic == true && fader == false) {
			fader = this;
		}
		if (startFaded == true) {
			GetComponent<Image> ().color = new Vector4 (GetComponent<Image> ().color.r, GetComponent<Image> ().color.g, GetComponent<Image> ().color.b, 1f);
		}
		doStart ();
	}

	void OnEnable(){
		doStart ();
	}

	void doStart(){
		img = GetComponent<Image> ();
		alpha = img.color.a;
		if (fadeInAutomatically == true) {
			doFadeIn ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (fadingIn) {
			alpha -= Time.deltaTime * fadeSpeed;
			// Raycasts are released only once the image is fully faded in, so clicks then pass
			// through.
			if (alpha <= 0) {
				fadingIn = false;
				img.raycastTarget = false;
			}
		}
		if (fadingOut) {
			alpha += Time.deltaTime * fadeSpeed;
			if (alpha >= 1) {
				fadingOut = false;
			}
		}
		if (fadingIn == true || fadingOut == true) {
			img.color = new Vector4(img.color.r, img.color.g, img.color.b, alpha);
		}
	}

	public void alphaOneFadeIn(){
		alpha = 1f;
		fadingIn = true;
		fadingOut = false;
	}

	public void doFadeIn(){
		fadingIn = true;
		fadingOut = false;
	}

	public void doFadeOut(){
		fadingIn = false;
		fadingOut = true;
		img.raycastTarget = true;
	}

	public void fadeToScene(string scene){
		StartCoroutine (doFadeScene (scene));
	}
	IEnumerator doFadeScene(string scene){
		doFadeOut ();
		// Fading from 0 to 1 takes 1/fadeSpeed seconds, and 0.25 s is added as a margin; with
		// fadeSpeed 2, the wait is 0.75 s.
		yield return new WaitForSeconds (1f/fadeSpeed + 0.25f);
		SceneManager.LoadScene(scene);
	}

	/// <summary>
	/// Makes the image opaque immediately without starting a fade or changing the fade flags.
	/// </summary>
	public void setToFaded(){
		GetComponent<Image> ().color = new Vector4 (GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, 1f);
		alpha = 1f;
	}
}
