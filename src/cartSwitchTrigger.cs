/*
 * Polls each frame until this object comes within requiredDistance of targetSwitch. It then, once,
 * spawns unlockParticle there, calls timeUnlock on the switch's mineCartSwitch and broadcasts
 * callEvent to the switch and its children.
 */
using UnityEngine;

public class cartSwitchTrigger : MonoBehaviour
{
	public float requiredDistance = 4f;
	public Transform targetSwitch;
	public GameObject unlockParticle;

	private bool activated;

	void Start()
	{
	}

	void Update()
	{
		if (!activated)
		{
			if (targetSwitch)
			{
				// Distance to switch
				float targetDis = Vector3.Distance(transform.position, targetSwitch.position);

				if (targetDis < requiredDistance)
				{
					doActivation();
				}
			}
		}
	}

	void doActivation()
	{
		// Set first, so Update never activates twice; targetSwitch must carry a mineCartSwitch
		// component.
		activated = true;

		Instantiate(unlockParticle, targetSwitch.position, Quaternion.Euler(0, 0, 0));

		targetSwitch.GetComponent<mineCartSwitch>().timeUnlock();

		// Activate any event behind a button look
		targetSwitch.BroadcastMessage("callEvent", SendMessageOptions.DontRequireReceiver);
	}
}
