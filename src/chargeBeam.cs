/*
 * Spins a beam about its local Z axis and damages what enters its trigger. Enemy-tagged objects
 * and loot crates get kickback, damage and alert messages, with a hit particle for enemies only.
 * Anything else just receives a beamHit broadcast.
 */
using UnityEngine;

public class chargeBeam : MonoBehaviour
{
	public GameObject enemyParticle;

	private float angle;

	void Start()
	{
	}

	void Update()
	{
		// Turns 360 degrees per second, one full turn each second.
		angle += Time.deltaTime * 360f;
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Enemy")
		{
			doHit(other.gameObject);
		}
		else if (other.gameObject.GetComponent<lootCrate>() != null)
		{
			doHit(other.gameObject);
		}
		// Broadcast Message
		else
		{
			other.BroadcastMessage("beamHit", SendMessageOptions.DontRequireReceiver);
		}
	}

	void doHit(GameObject targetHit)
	{
		if(targetHit)
		{
			// Kickback pushes along the beam's forward direction.
			enemyKickback enemyKickback = targetHit.GetComponent<enemyKickback>();
			
			if (enemyKickback)
			{
				enemyKickback.addKickback(transform.forward);
			}
			
			if (targetHit.tag == "Enemy")
			{
				Instantiate(enemyParticle, targetHit.transform.position, transform.rotation);
			}

			// Damage is 2 plus 0.6 per chargeDamage level, so level 3 gives 3.8.
			targetHit.SendMessage("gotHit", 2f + saveManager.GetInt("chargeDamage") * 0.6f, SendMessageOptions.DontRequireReceiver);
			targetHit.SendMessage("alerted", SendMessageOptions.DontRequireReceiver);
			
			if (playerControls.player != null)
				if (playerControls.player.transform != null)
					targetHit.SendMessage("checkForHurtAggro", playerControls.player.transform,
										  SendMessageOptions.DontRequireReceiver);
		}
	}
}
