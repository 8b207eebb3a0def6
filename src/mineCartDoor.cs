/*
 * Slides two door panels along local z, between closed offsets of ±2.4225 and open offsets of ±5,
 * as a collider tagged cartDoorTrigger enters or leaves. The panels ease toward their targets
 * every frame at doorSpeed.
 */
using UnityEngine;

public class mineCartDoor : MonoBehaviour {

	public Transform leftDoor;
	public Transform rightDoor;
	public AudioClip doorSound;

	private float leftClosePos = -2.4225f;
	private float rightClosePos = 2.4225f;
	private float leftOpenPos = -5;
	private float rightOpenPos = 5;
	public float doorSpeed = 6;
	private bool open;
	private float leftTarget;
	private float rightTarget;

	// Use this for initialization
	void Start () {
		setOpenState (false);
	}
	
	// Update is called once per frame
	void Update () {
		// The lerp target also eases local x and y toward 0.
		leftDoor.transform.localPosition = Vector3.Lerp (leftDoor.localPosition, new Vector3 (0, 0, leftTarget), Time.deltaTime * doorSpeed);
		rightDoor.transform.localPosition = Vector3.Lerp (rightDoor.localPosition, new Vector3 (0, 0, rightTarget), Time.deltaTime * doorSpeed);
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "cartDoorTrigger") {
			setOpenState (true);
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.tag == "cartDoorTrigger") {
			setOpenState (false);
		}
	}

	void setOpenState (bool state) {

		if (state) {	// We're opening the door.
			// The sound plays only on a change from closed to open, so the initial close in Start
			// and repeated opens stay silent.
			if (open != state) {
				AudioSource src = GetComponent <AudioSource>();
				if (src) {
					src.PlayOneShot (doorSound);
				}
			}
		}

		open = state;
		if (open) {
			leftTarget = leftOpenPos;
			rightTarget = rightOpenPos;
		} else {
			leftTarget = leftClosePos;
			rightTarget = rightClosePos;
		}
	}

}
