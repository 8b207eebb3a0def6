/*
 * Carries a rider with a cart, wobbles the cart's child transform and scales the rolling sound by
 * how far the cart moved since the last frame. A rider can enter through playerEntered only after
 * setPlayerEnterState(true). It is then parented to yChild and pulled toward targetPos while
 * setCartActiveState(true) holds, and playerExited eases it to exitPos before returning control.
 */
using UnityEngine;
using System.Collections;

public class mineCart : MonoBehaviour {

	public cartTrackManager manager;
	public Transform yChild;
	public Transform targetPos;
	public Transform exitPos;
	private GameObject player;
	private bool canEnter;

	/// <summary>
	/// ricketCounter is both the wobble timer and the lerp fraction toward childRot; once it passes
	/// 1, newRicket draws a new tilt and rate.
	/// </summary>
	private float ricketVariation = 1;
	private Vector3 childRot = Vector3.zero;
	internal Vector3 lastPos;
	private float ricketCounter;
	private float speed;

	private AudioSource audioSrc;

	private bool usingCart;

	// Use this for initialization
	void Start () {
		lastPos = transform.position;
		audioSrc = GetComponent <AudioSource>();
		audioSrc.Play ();
	}
	
	// Update is called once per frame
	void Update () {

		// This is distance per frame times 10, not per second: moving 0.05 units in a frame gives
		// speed 0.5, half the volume and a pitch target near 0.17.
		speed = Vector3.Distance (transform.position, lastPos) * 10;
		ricketCounter += Time.deltaTime * speed * ricketVariation;

		if (audioSrc) {
			audioSrc.volume = optionsManager.sfxValue * Mathf.Clamp (speed, 0, 1);
			audioSrc.pitch = Mathf.Lerp (audioSrc.pitch, speed / 3, Time.deltaTime * 3);
		}

		yChild.localRotation = Quaternion.Lerp (yChild.localRotation, Quaternion.Euler(childRot), ricketCounter);

		lastPos = transform.position;

		if (ricketCounter > 1) {
			newRicket ();
		}

		if (usingCart) {

			if (player) {
				player.transform.position = Vector3.Lerp (player.transform.position, targetPos.position, Time.deltaTime * 6);
			}
		}
		else {

		}

	}

	public void setCartActiveState (bool state) {
		usingCart = state;
	}

	public void playerEntered (GameObject other) {

		if (canEnter) {
			player = other;
			// Parenting to yChild carries the rider through both the wobble and the cart's motion.
			player.transform.parent = yChild.transform;
			player.GetComponent <playerControls>().playerCanMove (false);
			player.GetComponent <playerControls>().setGravityState (false);
			manager.playerEnteredCart ();
		}

	}

	public void playerExited () {
		if (player) {
            usingCart = false;
            player.transform.parent = null;
            StartCoroutine(moveToExit(player));
            player = null;
        }
	}

    IEnumerator moveToExit (GameObject other) {
        float v = 0;
        // v is both the elapsed time and the lerp fraction, so each frame closes a larger share of
        // the gap, starting with none.
        while (v < 0.55f) {
            other.transform.position = Vector3.Lerp(other.transform.position, exitPos.position, v);
            v += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        playerControls.player.GetComponent<playerControls>().playerCanMove(true);
        playerControls.player.GetComponent<playerControls>().setGravityState(true);
        DontDestroyOnLoad(playerControls.player);
    }

	public void setPlayerEnterState (bool state) {
		canEnter = state;
	}

	void newRicket () {
		ricketVariation = Random.Range (1.5f, 3);
		ricketCounter = 0;
		// The tilt range grows with speed: at speed 2 the x angle is drawn from -1.2 to 1.2
		// degrees.
		childRot = new Vector3 (Random.Range (-speed * 0.6f, speed * 0.6f), 0, 0);
	}

}
