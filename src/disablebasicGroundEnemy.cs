/*
 * Waits a set delay after start, then turns off this object's basicGroundEnemy component.
 */
using UnityEngine;
using System.Collections;

public class disablebasicGroundEnemy : MonoBehaviour
{
	public float delay = 1.0f;

	// Use this for initialization
	void Start()
	{
		StartCoroutine(doDestroy());
	}

	IEnumerator doDestroy()
	{
		yield return new WaitForSeconds(delay);
		// Throws if no basicGroundEnemy is attached.
		this.GetComponent<basicGroundEnemy>().enabled = false;
	}

}
