/*
 * Grows a sphere trigger with the controller's speed and broadcasts "alerted" to Enemy or Creature
 * objects inside it. The first instance to start becomes the static trigger. On enable the radius
 * stays at zero for a second. updateAlertTrigger sets a burst radius and holds it for half a
 * second.
 */
using System.Collections;
using UnityEngine;

public class playerAlertTrigger : MonoBehaviour
{
	public static playerAlertTrigger trigger;

	public CharacterController controller;

	private SphereCollider col;

	private float minimumAlert;

	public float walkingAlertMultiplier = 2f;

	private bool canUpdate = true;

	private bool walkingAlert = true;

	private bool canUse = true;

	private void Start()
	{
		if (!trigger)
		{
			trigger = this;
		}
		col = GetComponent<SphereCollider>();
	}

	private void OnEnable()
	{
		if ((bool)saveSystem.saveSys)
		{
			updateUpgrade();
		}
		StartCoroutine(resetCanUse());
	}

	private IEnumerator resetCanUse()
	{
		canUse = false;
		yield return new WaitForSeconds(1f);
		canUse = true;
	}

	private void Update()
	{
		if (canUse)
		{
			if (walkingAlert)
			{
				// At speed 3 with the default multiplier of 2 the target radius is 6, or 3 when
				// the playerStealth upgrade halves it.
				minimumAlert = controller.velocity.magnitude * walkingAlertMultiplier;
			}
			else
			{
				minimumAlert = controller.velocity.magnitude * walkingAlertMultiplier / 2f;
			}
			if (canUpdate)
			{
				col.radius = Mathf.Lerp(col.radius, minimumAlert, 10f * Time.deltaTime);
			}
		}
		else
		{
			col.radius = 0f;
		}
	}

	public void updateAlertTrigger(float intensity)
	{
		// Each trinketQuantum point cuts the radius by 15%, so intensity 10 with 2 points gives 7.
		col.radius = intensity - intensity * ((float)saveManager.GetInt("trinketQuantum") * 0.15f);
		StartCoroutine(freezeAlert(0.5f));
	}

	private IEnumerator freezeAlert(float delay)
	{
		canUpdate = false;
		yield return new WaitForSeconds(delay);
		canUpdate = true;
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Enemy" || other.tag == "Creature")
		{
			other.BroadcastMessage("alerted", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void updateUpgrade()
	{
		if (saveManager.GetInt("playerStealth") > 0)
		{
			walkingAlert = false;
		}
		else
		{
			walkingAlert = true;
		}
	}
}
