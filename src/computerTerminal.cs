/*
 * Drives an in-world terminal whose screen text and sounds come from a chain of coroutines. While
 * idle, the prompt cursor blinks and a left click is raycast to see whether it hit the screen from
 * close range. Activation sets isActive, which suspends the blinking and the click checks.
 * Activation then types a fixed number sequence, shows a processing loop, and types one of two
 * passwords depending on whether the "secretcode" side mission is active. The run ends by either
 * advancing that mission or showing a rejection; both endings clear isActive after 4 s. Every
 * sound call needs an AudioSource on this same object.
 */
using UnityEngine;
using System.Collections;

public class computerTerminal : MonoBehaviour {
	
	public TextMesh computerText;
	
	public AudioClip typeSound;
	public AudioClip enterSound;
	
	public Collider screenCollider;

	/// <summary>
	/// While true, Update neither blinks nor accepts clicks, so a running sequence cannot be
	/// started again until an ending coroutine resets it.
	/// </summary>
	private bool isActive = false;
	private float cursorCounter = 0f;
	
	private string emptyNone = ">: ";
	private string emptyCursor = ">: |";
	
	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		if (!this.isActive) {
			this.cursorCounter += Time.deltaTime;
			if (this.cursorCounter > 0.35f) {
				this.cursorCounter = 0f;
				
				// Any text other than the bare prompt, including output left over from a finished
				// run, is replaced by the bare prompt, so blinking resumes from a clean state.
				if (this.computerText.text != this.emptyNone) {
					this.computerText.text = this.emptyNone;
				}
				else {
					this.computerText.text = this.emptyCursor;
				}
			}
			
			if (Input.GetMouseButtonDown(0)) {
				this.checkScreen();
			}
		}
		
	}
	
	private void checkScreen () {
		Camera targetCam = null;

		// Prefers the camera manager's camera and falls back to looking up the player's camera by
		// its hierarchy path.
		if (MonoBehaviourSingleton<cameraManager>.Instance != null && MonoBehaviourSingleton<cameraManager>.Instance.cam != null) {
			targetCam = MonoBehaviourSingleton<cameraManager>.Instance.cam;
		} else {
			GameObject camObj = GameObject.Find("Player/Main Camera");
			
			if (camObj) {
				targetCam = camObj.GetComponent<Camera>();
			}
		}

		if (targetCam == null) {
			Debug.LogError("Panel manager couldn't find camera!");
			return;
		}

		Ray checkRay = targetCam.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;

		// Activation needs three things: a hit within 100 units, the camera origin within 3 units
		// of the terminal's pivot, and the first collider hit being the screen. A nearer collider
		// in front of the screen blocks the click.
		if (Physics.Raycast(checkRay.origin, checkRay.direction, out hit, 100.0f)) {
			float pDist = Vector3.Distance(checkRay.origin, this.transform.position);
			if (pDist < 3f) {
				if (hit.collider == this.screenCollider) {
					this.activateTerminal ();
				}
			}
		}
	}

	public void activateTerminal () {
		if (!this.isActive) {
			this.GetComponent<AudioSource>().PlayOneShot(this.enterSound);
			this.isActive = true;
			this.computerText.text = this.emptyNone;
			StartCoroutine(this.doNumbersAnimation());
		}
	}
	
	IEnumerator doNumbersAnimation () {
		yield return new WaitForSeconds (0.5f);
		
		string numbers = "4 8 15 16 23 42";
		string resultText = ">: ";
		
		foreach (char letter in numbers.ToCharArray()) {
			// Spaces are added to the text but make no typing sound.
			if (letter.ToString() != " ") {
				this.GetComponent<AudioSource>().PlayOneShot(this.typeSound);
			}
			resultText += letter;
			this.computerText.text = resultText + "|";
			yield return new WaitForSeconds (0.1f);
		}
		
		StartCoroutine(this.doLoadingAnimation());
	}
	
	IEnumerator doLoadingAnimation () {
		this.GetComponent<AudioSource>().PlayOneShot(this.enterSound);
		yield return new WaitForSeconds (0.1f);

		string[] anim = new string[] { ">: 4 8 15 16 23 42|\nProcessing.", ">: 4 8 15 16 23 42|\nProcessing..", ">: 4 8 15 16 23 42\nProcessing...", ">: 4 8 15 16 23 42\nProcessing", ">: 4 8 15 16 23 42|\nProcessing.", ">: 4 8 15 16 23 42|\nProcessing..", ">: 4 8 15 16 23 42\nProcessing...", ">: 4 8 15 16 23 42\nProcessing" };
		int counter = 0;
		int step = 0;
		// 40 steps of 0.175 s take 7 s, cycling five times through the 8 frames, while the cursor
		// and dots alternate.
		while (counter < 40) {
			this.computerText.text = anim[step];
			yield return new WaitForSeconds (0.175f);
			step++;
			if (step >= anim.Length) {
				step = 0;
			}
			counter++;
		}
		
		StartCoroutine(this.doPasswordAnimation());
	}

	IEnumerator doPasswordAnimation () {
		// Read once at the start, so this single value picks both the typed password and the
		// ending, even if the mission state changes mid-animation.
		bool getActive = sideMissionManager.manager.isMissionActiveById("secretcode");
		
		this.GetComponent<AudioSource>().PlayOneShot(this.enterSound);
		this.computerText.text = ">: 4 8 15 16 23 42\nProcess Complete.";
		yield return new WaitForSeconds (1f);
		this.computerText.text = ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: |";
		yield return new WaitForSeconds (0.5f);
		
		string[] anim;
		
		if (!getActive) {
			anim = new string[] { ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: M|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MO|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MOR|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MORP|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MORPH|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MORPHI|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MORPHIT|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MORPHITE|" };
		} else {
			anim = new string[] { ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: A|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: AP|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: APO|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: APOL|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: APOLL|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: APOLLO|" };
		}
		
		
		int step = 0;
		
		while (step < anim.Length) {
			this.computerText.text = anim[step];
			step++;
			this.GetComponent<AudioSource>().PlayOneShot(this.typeSound);
			yield return new WaitForSeconds (0.1f);
		}

		if (!getActive) {
			anim = new string[] { ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MORPHITE|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: MORPHITE" };
		} else {
			anim = new string[] { ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: APOLLO|", ">: 4 8 15 16 23 42\nProcess Complete.\nEnter Password\n>: APOLLO" };
		}
		step = 0;
		
		int counter = 0;
		// Eight toggles of 0.35 s take 2.8 s. The frame index alternates 0,1,0,1…, so the last
		// frame shown (counter 7) is the one without the cursor.
		while (counter < 8) {
			this.computerText.text = anim[step];
			step++;
			yield return new WaitForSeconds (0.35f);
			if (step >= anim.Length) {
				step = 0;
			}
			counter++;
		}
		
		this.GetComponent<AudioSource>().PlayOneShot(this.enterSound);
		if (getActive) {
			StartCoroutine(this.doFinishedAnimation());
		} else {
			StartCoroutine(this.doRejectedAnimation());
		}
	}
	
	IEnumerator doFinishedAnimation () {
		yield return new WaitForEndOfFrame();
		
		string numbers = "Floppy ejected. Enjoy\nthe rest of your day.";
		string resultText = ">: ";
		
		foreach (char letter in numbers.ToCharArray()) {
			resultText += letter;
			this.computerText.text = resultText;
			yield return new WaitForSeconds (0.02f);
		}
		
		this.computerText.text = ">: Floppy ejected. Enjoy\nthe rest of your day.";
		// The reward is given once per successful run, after the typing finishes and before the 4
		// s hold.
		this.giveReward();
		yield return new WaitForSeconds (4f);
		// Clearing the flag lets Update resume blinking and accept a new click.
		this.isActive = false;
	}
	
	IEnumerator doRejectedAnimation () {
		yield return new WaitForEndOfFrame();
		
		string numbers = "Password rejected.\nGoodbye.";
		string resultText = ">: ";
		
		foreach (char letter in numbers.ToCharArray()) {
			resultText += letter;
			this.computerText.text = resultText;
			yield return new WaitForSeconds (0.02f);
		}
		
		this.computerText.text = ">: Password rejected.\nGoodbye.";
		yield return new WaitForSeconds (4f);
		this.isActive = false;
	}
	
	private void giveReward () {
		sideMissionManager.manager.updateMissionProgress("secretcode");
	}

}
