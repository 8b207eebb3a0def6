/*
 * Moves a platform between a list of waypoints when the player enters its trigger, hiding the
 * player behind fades while a separate camera and model show the ride. Entering the trigger calls
 * startElevator, which advances the waypoint index and starts the startMove coroutine. Update then
 * lerps the platform and sweeps the camera while movingElevator is set. Afterwards the player is
 * re-enabled at playerPos. Optionally, the platform snaps to the waypoint nearest the player about
 * every quarter second, and it can start locked until callEvent runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class elevatorPlatform : MonoBehaviour
{
	public GameObject playerModel, cam;
	public Transform [] destinations;
	public float elevatorSpeed=0.25f, fadeSpeed=3;
	public faderManager targetFader;
	public Transform playerPos;
	public float playerRotation; //after moving to this position, this is what direction they should be looking
	public AudioClip elevatorSound;
	public bool requiresUnlock; //when othe elevator has been called, allow this one to have its destination changed
	public bool checkPlayerHeight;	
	bool canUse;
	int current;
	bool usingElevator;
	bool movingElevator;
	Vector3 oldPos;
	Vector3 newPos;
	float goTime;
	bool locked;
	float counter;

	void Start ()
	{
		// Until this coroutine finishes, trigger entries are ignored for the first 3 seconds.
		StartCoroutine(allowUse());
		if(requiresUnlock)
			locked=true;
	}

	IEnumerator allowUse()
	{
		yield return new WaitForSeconds(3);
		canUse=true;
	}

	
	// Update is called once per frame
	void Update ()
	{
		if(movingElevator)
		{
			// goTime goes from 0 to 1 over 1/elevatorSpeed seconds; with 0.25 that is 4 seconds.
			goTime+=Time.deltaTime*elevatorSpeed;
			transform.position=Vector3.Lerp(oldPos,newPos,goTime);
			// The camera yaw sweeps from -25 to 25 degrees over the same span.
			cam.transform.localRotation=Quaternion.Lerp(Quaternion.Euler(0,-25,0),Quaternion.Euler(0,25,0),goTime);
		}

		if(checkPlayerHeight && !movingElevator)
		{
			counter+=Time.deltaTime;
			if(counter>0.25f)
			{
				counter=0;
				checkElevatorStatus();
			}
		}
	}

	//check player's height to see if the elevator platform is still in the right place
	void checkElevatorStatus()
	{

		Vector3 playerPosition=playerControls.player.transform.position;

		//find the closest waypoint and assume that is the one the platform should be on


		int closetWaypoint=0;
		// Waypoints 1000 or more units away are never picked; if all of them are, index 0 is used.
		float dist=1000;

		for(int i=0;i<destinations.Length;i++)
		{
			if(Vector3.Distance(playerPosition,destinations[i].position)<dist)
			{
				dist=Vector3.Distance(playerPosition,destinations[i].position);
				closetWaypoint=i;
			}
		}

		current=closetWaypoint;
		transform.position=destinations[closetWaypoint].position;
	}

	void OnTriggerEnter(Collider other)
	{
		if(canUse)
		{
			if(other.tag=="Player" && !usingElevator && !locked)
			{
				startElevator();
			}
		}
	}

	void startElevator()
	{
		playerControls.player.GetComponent<playerControls>().playerCanMove(false);

		usingElevator=true;
		oldPos=destinations[current].position;
		current++;

		// Wraps around, so with 3 destinations index 2 goes back to 0.
		if(current>=destinations.Length)
			current=0;

		newPos=destinations[current].position;
		goTime=0;
		
		StartCoroutine(startMove());
		
	}

	IEnumerator startMove()
	{
		if(!targetFader)
			targetFader=faderManager.fader;

		targetFader.doFadeOut();
		yield return new WaitForSeconds(1/fadeSpeed);

		playerControls.player.SetActive(false);
		
		uiManager.manager.setUICanvasState(false);
		cam.SetActive(true);
		playerModel.SetActive(true);
		
		targetFader.doFadeIn();
		movingElevator=true;
		GetComponent<AudioSource>().PlayOneShot(elevatorSound);

		// The fade-out is taken off here so the movement lasts 1/elevatorSpeed in total; with
		// defaults, 4 - 0.33 = 3.67 s, plus the 0.33 s fade.
		yield return new WaitForSeconds(1/elevatorSpeed-1/fadeSpeed);

		targetFader.doFadeOut();
		yield return new WaitForSeconds(1/fadeSpeed);

		movingElevator=false;
		setPlayerState(true);
		uiManager.manager.setUICanvasState(true);

		playerControls.player.transform.position=playerPos.position;
		playerControls.player.transform.rotation=Quaternion.Euler(0,playerRotation,0);

		cam.SetActive(false);
		playerModel.SetActive(false);
	
		targetFader.doFadeIn();

		// usingElevator stays true for 2 more seconds, so the trigger cannot restart the ride at
		// once.
		yield return new WaitForSeconds(2);
		usingElevator=false;

		
	}

	void setPlayerState(bool state)
	{
		playerControls.player.SetActive(state);
		playerControls.player.GetComponent<playerControls>().playerCanMove(state);

		if(state)
			playerControls.player.GetComponent<playerWeapons>().unholsterWeapon();
	}

	public void forceToState(int num) //for loading saved data
	{ 
		oldPos=destinations[current].position;
		current=num;
		newPos=destinations[current].position;
		// A goTime of 1 makes the next Update place the platform directly at waypoint num, which
		// must be a valid index.
		goTime=1;
		movingElevator=true;
	}

	public void callEvent()
	{
		if(requiresUnlock)
			locked=false;
	}
}
