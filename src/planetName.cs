/*
 * Shows the saved current planet name, fading it in after delay seconds, holding it for
 * timeOnScreen, then fading it out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class planetName : MonoBehaviour {

	string name;
	Text ui;
	bool fadingIn;
	bool fadingOut;
	float alpha;
	public float delay = 2.5f;
	public float timeOnScreen = 4f;

	// Use this for initialization
	void Start () {
		name = saveManager.GetString ( "currentPlanetName" );
		ui = GetComponent < Text > ( );
		ui.text = name;
		StartCoroutine ( delayFadeIn () );
	}
	
	// Update is called once per frame
	void Update () {
		if( fadingIn ) {
			// Alpha changes by one per second, so each fade lasts a second. With the defaults, the
			// name is fully shown from 3.5 s to 7.5 s and gone by 8.5 s.
			alpha += Time.deltaTime;
			ui.color = new Vector4 ( 1f, 1f, 1f, alpha );
			if( ui.color.a >= 1f ) {
				fadingIn = false;
				StartCoroutine ( delayFadeOut ( ) );
			}
		}
		if( fadingOut ) {
			alpha -= Time.deltaTime;
			ui.color = new Vector4 ( 1f, 1f, 1f, alpha );
			if( ui.color.a <= 0f ) {
				fadingOut = false;
			}
		}
	}

	IEnumerator delayFadeIn ( ) {
		yield return new WaitForSeconds ( delay );
		fadingIn = true;
	}

	IEnumerator delayFadeOut ( ) {
		yield return new WaitForSeconds ( timeOnScreen );
		fadingOut = true;
	}
	
}
