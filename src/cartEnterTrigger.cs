/*
 * Tells the linked mineCart that the player entered, but only for the player object itself.
 */
using UnityEngine;

public class cartEnterTrigger : MonoBehaviour
{
	public mineCart cartScript;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == playerControls.player)
		{
			cartScript.playerEntered(other.gameObject);
		}
	}
}
