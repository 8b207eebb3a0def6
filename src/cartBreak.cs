/*
 * Spawns breakParticle at this object's position and deactivates the object when a collider tagged
 * mineCart enters its trigger.
 */
using UnityEngine;

public class cartBreak : MonoBehaviour
{
	public GameObject breakParticle;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "mineCart")
		{
			doBreak();
		}
	}

	void doBreak()
	{
		Instantiate(breakParticle, transform.position, Quaternion.Euler(0, 0, 0));

		gameObject.SetActive(false);
	}
}
