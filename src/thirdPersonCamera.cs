/*
 * Each late frame eases the camera pivot toward cameraPivot while the player's weapon is holstered
 * and toward origPosition otherwise, and sets the animator's run flag from the player's horizontal
 * speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class thirdPersonCamera : MonoBehaviour
{
	public playerWeapons pWeapons;
	public Animator animator;
	public Vector3 cameraPivot = -Vector3.forward;
	public Vector3 origPosition = Vector3.zero;
	public Transform pivot;

	
	private bool inThirdPerson;
	private bool running;
	private bool idle = true;

	void Start ()
	{
		
	}

	void LateUpdate()
	{
		if(pWeapons.holstered)
		{
			pivot.localPosition = Vector3.Lerp(pivot.localPosition,cameraPivot,Time.deltaTime * 5);
		}
		else
		{
			pivot.localPosition = Vector3.Lerp(pivot.localPosition,origPosition,Time.deltaTime * 5);
		}

		float hVel = new Vector3(playerControls.playerVelocity.x,0,playerControls.playerVelocity.z).magnitude;
		// Vertical speed is ignored: a velocity of (0.6, 5, 0.8) gives 1.0, which is not above 1,
		// so the player counts as not running.
		if(hVel > 1)
		{
			setRunningState(true);
		}
		else
		{
			setRunningState(false);
		}
	}

	void setRunningState(bool state)
	{
		if(state)
		{
			if(!running)
			{
				running = true;
				animator.SetBool("run",running);
			}
		}
		else
		{
			if(running)
			{
				running = false;
				animator.SetBool("run",running);
			}
		}
	}
}
