/*
 * Lets the player push this object by standing in its trigger, and snaps it onto targetPos once it
 * comes within 1 unit. While not connected, each OnTriggerStay frame with a Player-tagged collider
 * moves the CharacterController by playerControls.playerVelocity scaled by speedModifier. After
 * connecting, the object is unparented and eased onto targetPos's position and rotation. It then
 * enables activateOnEnd and destroys itself.
 */
using UnityEngine;

public class playerMove : MonoBehaviour {

	public Transform targetPos;
	private CharacterController controller;

	private bool connected;
	private float goTime;
	public float speedModifier = 0.5f;
	public GameObject activateOnEnd;

	// Use this for initialization
	void Start () {
		controller = GetComponent<CharacterController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!connected)
		{
			// targetPos is read every frame, so it must be assigned.
			float _dist = Vector3.Distance(targetPos.position, this.transform.position);
			if(_dist < 1)
			{
				connected = true;
				this.transform.parent = null;
			}
		}

		if(connected)
		{
			// goTime grows by 2 per second and is used as the Lerp fraction, so the snap finishes
			// in about half a second: at 60 fps it reaches 0.033 after one frame and passes 1.0
			// after roughly 30 frames.
			goTime += Time.deltaTime*2;
			this.transform.position = Vector3.Lerp(this.transform.position, targetPos.position, goTime);
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, targetPos.rotation, goTime);

			if(goTime > 1.0)
			{
				doActivateDestroy();
			}
		}
	}

	void OnTriggerStay (Collider other)
	{
		if(!connected)
		{
			if(other.tag == "Player")
			{
				moveCrystal(other.transform);
			}
		}
	}

	void OnTriggerExit (Collider other)
	{
		if(!connected)
		{
			if(other.tag == "Player")
			{
			}
		}
	}

	void moveCrystal(Transform other)
	{
		if(!connected && controller)
		{
			controller.Move(playerControls.playerVelocity*speedModifier*Time.deltaTime);
		}
	}

	void doActivateDestroy()
	{
		activateOnEnd.SetActive(true);
		Destroy(gameObject);
	}
}
