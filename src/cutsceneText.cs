/*
 * Shows a caption on a UI Text after a delay, fades it in, holds it, then fades it out. Enabling
 * starts a coroutine that writes the text and sets the fade flags that Update reads each frame to
 * move alpha. Disabling hides the text at zero alpha. On a 19.5:9 screen, Awake makes the parent
 * canvas scaler match height.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class cutsceneText : MonoBehaviour {

	public Text targetUIText;

	public string text = string.Empty;

	public string text2 = string.Empty;

	public Color textColor = Color.white;

	public float startDelay;

	public float fadeSpeed = 0.5f;

	public float timeOnScreen = 2;

	public float maxAlpha = 1;

	private bool fadeIn;
	private bool fadeOut;
	private float alpha;

	void Awake () {
		if ( isIphoneX () && targetUIText != null ) {
			CanvasScaler scaler = targetUIText.transform.parent.GetComponent<CanvasScaler> ();
			
			if ( scaler ) {
				scaler.matchWidthOrHeight = 1;
			}
		}
	}

	private bool isIphoneX () {
		// Scales the width-to-height ratio to a height of 9; a 2436x1125 screen gives 2.165 × 9 ≈
		// 19.49, which rounds to 19.5 and counts as a match.
		float width = ( ( Screen.width * 1.0f ) / ( Screen.height * 1.0f ) ) * 9;
		

		// Rounds to one decimal so that near-equal ratios can be compared exactly with 19.5.
		width = Mathf.Round ( width * 10f ) / 10f;

		if ( width == 19.5f ) {
			return true;
		}else{
			return false;
		}
	}

	// Use this for initialization
	void OnEnable () {
		StartCoroutine ( doDelay () );
	}
	
	// Update is called once per frame
	void Update () {
		if ( fadeIn ) {
			if ( alpha < maxAlpha ) {
				// fadeSpeed is the number of seconds to go from 0 to 1; at 0.5 and 60 fps each
				// frame adds about 0.033. The test comes before the add, so alpha can pass
				// maxAlpha by one step.
				alpha += Time.deltaTime / fadeSpeed;
			}
			targetUIText.color = new Vector4 ( textColor.r, textColor.g, textColor.b, alpha );
		}

		if ( fadeOut ) {
			// Alpha can end slightly below zero before fadeOut is cleared, and the color is still
			// written on that frame.
			if ( alpha > 0 ) {
				alpha -= Time.deltaTime / fadeSpeed;
			}else{
				fadeOut = false;
			}
			targetUIText.color = new Vector4 ( textColor.r, textColor.g, textColor.b, alpha );
		}
	}

	private IEnumerator doDelay () {
		yield return new WaitForSeconds ( startDelay );

		if ( text2 != string.Empty ) {
			// text2 goes on a second line of the same caption.
			text += "\n" + text2;
		}
		if ( targetUIText == null ) {
			Debug.LogError ( "Cannot set text for cutscene text to [" + text + "] because targetUIText is null.", this );
			yield break;
		}
		targetUIText.text = text;
		// Writes the current alpha, zero on the first run, so the text appears invisible and then
		// fades in.
		targetUIText.color = new Vector4 ( textColor.r, textColor.g, textColor.b, alpha );

		fadeIn = true;

		yield return new WaitForSeconds ( timeOnScreen );

		// After timeOnScreen the fade-in stops and the fade-out begins, so the caption is gone
		// roughly startDelay + timeOnScreen + fadeSpeed seconds after enabling.
		fadeIn = false;
		fadeOut = true;
	}



	void OnDisable () {
		if ( targetUIText != null ) {
			targetUIText.color = new Vector4 ( textColor.r, textColor.g, textColor.b, 0 );
		}
	}


}
