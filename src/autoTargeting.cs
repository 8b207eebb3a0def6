/*
 * Aims the player's gun and drives the on-screen reticules. Update checks whether the locked
 * target is within the weapon's range and visible, then moves the reticule, rotates the gun parent
 * and plays the lock sound. When there is no valid lock, the reticule returns to screen centre and
 * the gun aims 100 units ahead of the camera. setTarget stores the target, hands it to
 * playerWeapons and reads the range. Reticule visibility follows the holster state and tooltip
 * prompts.
 */
using System;
using UnityEngine;


public class autoTargeting : MonoBehaviour
{
	public RectTransform reticule;
	public RectTransform targetReticule;
	public UnityEngine.UI.Image targetRetImage;
	public Camera Cam;
	public Transform gunParent;
	public AudioClip targetSound;
	private Transform target = null;
	private float requiredDistance;
	public UnityEngine.UI.Image[] targetImages;
	private playerWeapons wpns;
	private Vector3 gunRotPos;
	private Vector3 gunLook;
	private Vector3 origRetPos;
	private Vector3 targetRetPos;
	private bool playedSound;
	private float distanceModifier;
	public playerWeapons pWeapons;
	private Color targetReticuleColor;
	private Vector2 targetReticuleSize;
	private Vector2 retSize;
	private CharacterController controller;
	private Animator targetAnimator;
	private bool targeting;
	private bool showingReticules;

	/// <summary>
	/// Update calls setTargetAnimationState, which needs the animator cached here, so Start must
	/// run before the first Update.
	/// </summary>
	private void Start()
	{
		wpns = GetComponent<playerWeapons>();
		origRetPos = reticule.position;
		updateUpgrade();
		targetAnimator = targetReticule.GetComponent<Animator>();
	}
	
	private void Update ()
	{
		float camSpeed = 0.25f;
		// Look input is scaled by 0.25 and clamped to ±2 degrees per frame, so a lookLerp.y of 12
		// gives 3, clamped to 2. It is added after the slerp as sway.
		Vector3 deltaAngles = new Vector3(Mathf.Clamp(playerControls.lookLerp.y * camSpeed, -2, 2), Mathf.Clamp(-playerControls.lookLerp.x * camSpeed, -2, 2), 0);
		// This is recomputed every frame so a change of resolution is followed. At 1920x1080,
		// integer division gives (960, 540).
		origRetPos = new Vector2(Screen.width / 2, Screen.height / 2);
		if (target)
		{
			float distance = Vector3.Distance(target.transform.position, transform.position);
			// A lock needs both conditions: the distance must be under the weapon range read in
			// setTarget, and playerWeapons must report the target visible.
			if (distance < requiredDistance && wpns.checkObjectVisibility(target))
			{
				targetRetPos = Cam.WorldToScreenPoint(target.position);
				gunRotPos = target.transform.position;
				targetReticuleColor = new Vector4(1, 0, 1, 0);
				targetReticuleSize = new Vector2(60, 60);
				// playedSound makes the clip play once per lock. Every branch that loses the lock
				// resets it.
				if (!playedSound)
				{
					GetComponent<AudioSource>().PlayOneShot(targetSound);
					playedSound = true;
				}
				if (wpns)
				{
					wpns.resetIdleHolster();
				}
				// The targeting flag means the animator bool is written only on transitions, not
				// every frame.
				if (!targeting)
				{
					setTargetAnimationState(true);
				}
				
			}
			else
			{
				targetRetPos = origRetPos;
				gunRotPos = Cam.transform.position + Cam.transform.forward * 100;
				playedSound = false;
				targetReticuleColor = new Vector4(1, 1, 1, 0);
				targetReticuleSize = new Vector2(17, 17);
				if (targeting)
				{
					setTargetAnimationState(false);
				}
				// A target that is out of range but still visible is kept so it can lock again
				// when the player gets closer. Only losing visibility clears it here and in the
				// trigger's primaryTarget.
				if (!wpns.checkObjectVisibility(target))
				{
					setTarget(null);
					targetingTrigger.trigger.primaryTarget = null;
				
				}
			}
		}
		else
		{
			targetRetPos = origRetPos;
			gunRotPos = Cam.transform.position + Cam.transform.forward * 100;
			playedSound = false;
			targetReticuleColor = new Vector4(1, 1, 1, 0);
			targetReticuleSize = new Vector2(17, 17);
			if (targeting)
			{
				setTargetAnimationState(false);
			}
		}
		// A factor of deltaTime*10 moves about a sixth of the remaining way each frame at 60 fps,
		// so colour and size ease in rather than snapping.
		targetRetImage.color = Color.Lerp(targetRetImage.color, targetReticuleColor,Time.deltaTime * 10);
		targetReticule.sizeDelta = Vector2.Lerp(targetReticule.sizeDelta, targetReticuleSize, Time.deltaTime * 10);
		
		Quaternion idealRotation = Quaternion.LookRotation(gunRotPos - transform.position);
		// deltaAngles does not depend on deltaTime, so skipping this while paused stops the gun
		// from drifting. The Z term tilts the gun by a tenth of the strafe velocity.
		if (Time.timeScale > 0)
		{
			gunParent.transform.rotation = Quaternion.Slerp(gunParent.transform.rotation, idealRotation, 10 * Time.deltaTime);
			gunParent.transform.eulerAngles = gunParent.transform.eulerAngles + deltaAngles + new Vector3(0, 0, -playerControls.strafeVelocity/10);
		}
		reticule.position = Vector3.Lerp(reticule.position, targetRetPos, 10 * Time.deltaTime);
		if (playerControls.controller)
		{
			// Standing still targets a size of 30. Moving at 32 units/s doubles it to 60, but the
			// clamp caps it at 40.
			float scaleSpeed = playerControls.controller.velocity.magnitude/32 + 1;
			retSize = Vector2.Lerp(retSize,Vector2.one * 30 * scaleSpeed, Time.deltaTime * 8);
			retSize = new Vector2(Mathf.Clamp(retSize.x,0,40), Mathf.Clamp(retSize.y,0,40));
			reticule.sizeDelta = retSize;
		}
		
		// showingReticules records the current state, so the holster state toggles the images only
		// when it changes.
		if (showingReticules)
		{
			if (pWeapons.holstered)
			{
				setTargetReticuleState(false);
			}
		}
		else
		{
			if (!pWeapons.holstered)
			{
				setTargetReticuleState(true);
			}
		}

		// This runs after the holster check and overrides it while a tooltip button shows.
		// Otherwise it re-enables the target reticules whenever the weapon is unholstered.
		if (toolTipManager.showingButton)
		{
			setTargetReticuleState(false);
			setMainReticuleState(false);
		}
		else
		{
			if (!pWeapons.holstered) {
				setTargetReticuleState (true);
			}
			setMainReticuleState (true);
		}
	}

	private void setTargetAnimationState(bool state)
	{
		targeting = state;
		targetAnimator.SetBool("targeting", state);
	}

	private void setTargetReticuleState(bool state)
	{
		showingReticules = state;
		// Null entries in targetImages are skipped.
		for (int i = 0; i < targetImages.Length; i++)
		{
			if (targetImages[i] != null)
			{
				targetImages[i].enabled = state;
			}
		}
	}

	private void setMainReticuleState(bool state)
	{
		reticule.GetComponent<UnityEngine.UI.Image>().enabled = state;
	}

	/// <summary>
	/// Update calls this with null when visibility is lost. The range is still refreshed and
	/// unholsterWeapon is still called.
	/// </summary>
	public void setTarget(Transform other)
	{
		target = other;
		GetComponent<playerWeapons>().setAutoTarget(target);
		requiredDistance = GetComponent<playerWeapons>().getWeaponDistance();
		if (wpns)
		{
			wpns.unholsterWeapon();
		}
	}

	public Transform isTargeting()
	{
		return target;
	}

	/// <summary>
	/// Any saved value above zero sets the modifier to 2, and zero or below sets it to 1.
	/// </summary>
	public void updateUpgrade()
	{
		if (saveManager.GetInt("longDistanceTargeting") > 0)
		{
			distanceModifier = 2;
		}
		else
		{
			distanceModifier = 1;
		}
	}

	/// <summary>
	/// Exceptions from the reticule calls are logged as warnings instead of propagating out of
	/// OnDisable.
	/// </summary>
	private void OnDisable()
	{
		try
		{
			setTargetReticuleState(false);
			setMainReticuleState(false);
		}
		catch (Exception e)
		{
			Debug.LogWarning("Exception ondisable autoTargeting ["+e+"].");
		}
		
	}

	private void OnEnable()
	{
		setTargetReticuleState(true);
		setMainReticuleState(true);
	}
	
}
