/*
 * Plays a cutscene as a sequence of cameras, each shown for its screenTime before a fade through
 * the fader image or a hard cut to the next. The cutscene starts automatically, on a click or
 * Jump/Shoot release unless triggerOnly is set, or from startCutscene. The cameraSwitch coroutine
 * advances the shared index i and requests the next transition by setting fadingIn or cutting.
 * Update acts on those flags and calls cameraSwitch again, once the fader is opaque or on the next
 * frame for a cut. After the last camera, objects are activated or deactivated, the UI canvases
 * are restored, a scene may be loaded, and this object deactivates itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// One step of the cutscene: the camera shown, its time on screen in seconds, and whether the
/// change away from it fades (at fadeSpeed) or cuts.
/// </summary>
[System.Serializable]
public class cameraClass
{
	public GameObject camera;
	public float screenTime = 0;
	public bool useFade = true;
	public float fadeSpeed = 1.0f;
}
[System.Serializable]
public class cutsceneManager : MonoBehaviour 
{
	public cameraClass[] cameras;
	public Image fader;
	private bool fadingIn = false;
	private bool cutting = false;
	/// <summary>
	/// Index of the shown camera. -1 means none yet, each cameraSwitch call increments it first,
	/// and cameras.Length means the sequence has ended.
	/// </summary>
	private int i = -1;

	public Animator startingAnimator;
	public GameObject[] activateObjects;
	/// <summary>
	/// Alpha changes by deltaTime × curFadeSpeed × 2 per frame, so at speed 1 a fade from 0 to 1
	/// takes 0.5 s.
	/// </summary>
	private float curFadeSpeed;
	public bool automaticAnimation = false;
	public string loadSceneAtEnd = "";
	public bool triggerOnly = false;
	private bool clicked = false;
	private bool activated = false;
	public bool useLoadScene = true;
	public bool crossFadeAtEnd = false;
	public bool deactivatePlayer = false;
	public bool updateStory = false;
	public int storyId = 0;

	public bool skippable = false;
	public GameObject deactivateOnSkip;
	public GameObject[] deactivates;
	public GameObject activateAtEnd;
	/// <summary>
	/// Set by doSkip to freeze fading and stop cameraSwitch from requesting further transitions.
	/// doFadeOut clears it.
	/// </summary>
	private bool stopped = false;

	private Player player;

	public void Start ()
	{
		gameObject.AddComponent<progressMessenger>();

		// If Rewired is not ready here, player stays null and only the mouse button starts or
		// skips the cutscene.
		if (ReInput.isReady) 
			player = ReInput.players.GetPlayer(0);

		// Seeds the speed of the opening fade from the first camera, so at least one camera is
		// required.
		curFadeSpeed = cameras[0].fadeSpeed;

		if(automaticAnimation)
		{
			clicked = true;
			doActivate();
			StartCoroutine(cameraSwitch());
		}

		if(skippable)
			StartCoroutine(resetSkippable());
	}

	/// <summary>
	/// Skip input is ignored for the first 0.5 s.
	/// </summary>
	public IEnumerator resetSkippable()
	{
		skippable = false;
		yield return new WaitForSeconds(0.5f);
		skippable = true;
	}

	public void Update () 
	{
		if (!stopped && clicked) 
		{
			if (fadingIn)
			{
				if (fader) 
				{
					fader.color += new Color (0, 0, 0, Time.deltaTime * curFadeSpeed * 2);
					// cameraSwitch clears fadingIn before its first yield, so reaching full alpha
					// starts only one switch per transition. Without useLoadScene, the last camera
					// never triggers one.
					if (fader.color.a >= 1.0f && i < cameras.Length) 
					{
						if (useLoadScene || (!useLoadScene && i < (cameras.Length - 1))) 
						{
							if (!activated)
								doActivate ();		
							StartCoroutine(cameraSwitch());	
						}
					}
				}
			}
			else if (fader) 
			{
				if (fader.color.a > 0)
					fader.color -= new Color (0, 0, 0, Time.deltaTime * curFadeSpeed * 2);
			}
			if(cutting)
			{
				cutting = false;
				StartCoroutine(cameraSwitch());
			}
		}

		// A manual start shows the first camera at once, without the opening fade.
		if (!clicked && !triggerOnly) 
		if (Input.GetMouseButtonUp (0) || (player != null && (player.GetButtonUp("Jump") || player.GetButtonUp("Shoot")))) 
		{
			clicked = true;
			StartCoroutine(cameraSwitch());						
			if (startingAnimator)
				startingAnimator.enabled = true;
			doActivate();
		}

		// Skipping is by holding: a press broadcasts progressStart and a release broadcasts
		// progressStop. If triggerOnly is set, skipping works only after the cutscene has started.
		if (skippable && !triggerOnly || (skippable && clicked)) 
		{
			if (Input.GetMouseButtonDown (0)) 
				BroadcastMessage ("progressStart", gameObject, SendMessageOptions.DontRequireReceiver);
			
			if(player != null)
				if(player.GetButtonDown("Jump") || player.GetButtonDown("Shoot")) 
					BroadcastMessage ("progressStart", gameObject, SendMessageOptions.DontRequireReceiver);

			if (Input.GetMouseButtonUp (0)) 
				BroadcastMessage ("progressStop", SendMessageOptions.DontRequireReceiver);
			
			if(player != null)
				if(player.GetButtonUp("Jump") || player.GetButtonUp("Shoot")) 
					BroadcastMessage ("progressStop", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void progressWheelFinished(bool finished)
	{
		if (finished)
			doSkip ();
	}

	/// <summary>
	/// Jumps to the last camera and calls cameraSwitch, which pushes i past the end and runs the
	/// ending. The fader is cleared so the last view is visible.
	/// </summary>
	public void doSkip () 
	{
		if (i < cameras.Length) 
		{
			BroadcastMessage ("setMusicState", false, SendMessageOptions.DontRequireReceiver);
			stopped = true;

			skippable = false;
			cameras [i].camera.SetActive (false);
			i = cameras.Length - 1;
			cameras [i].camera.SetActive (true);
			StartCoroutine (cameraSwitch ());
			if(fader) fader.color = new Color (fader.color.r, fader.color.g, fader.color.b, 0);
			if(deactivateOnSkip) 
				deactivateOnSkip.SetActive (false);
			if(activateAtEnd) 
				activateAtEnd.SetActive (true);
			doDeactivates();
		}				
	}

	public void doDeactivates()
	{
		if (deactivates != null && deactivates.Length > 0) 
		{
			for(int i = 0; i < deactivates.Length; i++) 
			{
				deactivates [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Null entries are skipped. activated keeps Update from repeating this on later fades.
	/// </summary>
	public void doActivate()
	{
		activated = true;
		if (activateObjects != null) 
		{
			for (int c = 0; c < activateObjects.Length; c++) 
			{
				if (activateObjects [c] != null)
					activateObjects [c].SetActive (true);
			}
		}
	}

	/// <summary>
	/// Shows camera i, hides the previous one, and waits screenTime minus 1/curFadeSpeed, for
	/// example 5 − 1/1 = 4 s. It then sets fadingIn or cutting so that Update calls it again.
	/// </summary>
	public IEnumerator cameraSwitch () 
	{
		bool checker = true;
		if (startingAnimator) 
			startingAnimator.enabled = true;	
		
		float screenDelay = 0;

		i++;

		// Only on the first camera: hides the inventory and player canvases, found by name, and
		// optionally disables the player.
		if (i == 0) 
		{
			if (deactivatePlayer) 
				BroadcastMessage ("setPlayerState", false, SendMessageOptions.DontRequireReceiver);							
			GameObject getInv = GameObject.Find ("InventoryCanvas");
			if(getInv) 
				getInv.GetComponent<Canvas> ().enabled = false;

			GameObject getUI = GameObject.Find ("PlayerUICanvas");
			if(getUI) 
				getUI.GetComponent<Canvas> ().enabled = false;
		}
		if (i < cameras.Length) 
		{
			fadingIn = false;
			if (i > 0 && cameras.Length > (i - 1)) 
				cameras [i - 1].camera.SetActive (false);

			if(cameras.Length > i)
			{
				cameras [i].camera.SetActive (true);
				screenDelay = cameras [i].screenTime;
			}
			yield return new WaitForSeconds (screenDelay - (1 / curFadeSpeed));
			if(!stopped)
			{    
				if(cameras.Length > i)
				{
					// curFadeSpeed is updated only after the wait, so the wait above uses the
					// previous step's fade speed.
					curFadeSpeed = cameras [i].fadeSpeed;
					// checker is always true, so this tests useFade.
					if (cameras [i].useFade == checker) 
					{
						// Without useLoadScene, the last camera never fades out, and the cutscene
						// holds on it.
						if (!useLoadScene && i == cameras.Length -1 ) 
						{
							yield break;
						}
						fadingIn = true;
					} 
					else 
					{
						cutting = true;
					}
				}
				else cutting = true;
			}
		} 
		else 
		{						
			// Ending, reached when i passes the last camera.
			if(activateAtEnd) 
				activateAtEnd.SetActive (true);
			doDeactivates();
			skippable = false;
			if(updateStory) 
				BroadcastMessage("updateStory", storyId, SendMessageOptions.DontRequireReceiver);
			if (useLoadScene) 
			{
				// SceneManager.LoadScene takes effect on the next frame, so the cleanup below
				// still runs. An empty name stays in the current scene.
				if (loadSceneAtEnd != "") 
					SceneManager.LoadScene (loadSceneAtEnd);
				
				GameObject getInv = GameObject.Find ("InventoryCanvas");
				if(getInv) 
					getInv.GetComponent<Canvas> ().enabled = true;
				
				GameObject getUI = GameObject.Find ("PlayerUICanvas");
				if(getUI) 
					getUI.GetComponent<Canvas> ().enabled = true;
				cameras [i - 1].camera.SetActive (false);
				if (deactivatePlayer) 
					BroadcastMessage ("setPlayerState", true, SendMessageOptions.DontRequireReceiver);
				// Without crossFadeAtEnd, fadingIn keeps its value, so a faded ending stays dark
				// until this object deactivates one fade duration later.
				if (!crossFadeAtEnd) 
				{
					yield return new WaitForSeconds (1 / curFadeSpeed);								
					gameObject.SetActive (false);			
				} 
				else 
				{
					fadingIn = false;
					yield return new WaitForSeconds (1 / curFadeSpeed);
					gameObject.SetActive (false);			
				}				
			} 
			else 
			{
				Debug.Log ("GOT TO END");
			}
		}
	}

	/// <summary>
	/// With a fading first camera, only fadingIn is set. Update then activates the objects and
	/// shows the first camera once the fader is opaque.
	/// </summary>
	public void startCutscene()
	{
		if (skippable)
			StartCoroutine (resetSkippable ());
		
		clicked = true;
		if (cameras [0].useFade) 
			fadingIn = true;
		else 
		{					
			doActivate();
			StartCoroutine (cameraSwitch());
		}
		Debug.Log (gameObject.name + " should have started!");
	}
	/// <summary>
	/// Clears stopped and fades the fader toward opaque.
	/// </summary>
	public void doFadeOut()
	{
		stopped = false;
		fadingIn = true;
	}  
}
