/*
 * Copies a target's world position plus per-axis offsets, and optionally its rotation, every
 * frame, and adopts playerControls.player whenever no target is set.
 */
using UnityEngine;

public class followTarget : MonoBehaviour
{
	public GameObject target;

	public float xOffset;

	public float yOffset;

	public float zOffset;

	public bool useRotation;

	public bool useX = true;

	public bool useY = true;

	public bool useZ = true;

	private void Start()
	{
	}

	private void Update()
	{
		if ((bool)target)
		{
			// An axis with its flag off keeps this object's own coordinate, so its offset is
			// ignored.
			float x = ((!useX) ? base.transform.position.x : (target.transform.position.x + xOffset));
			float y = ((!useY) ? base.transform.position.y : (target.transform.position.y + yOffset));
			float z = ((!useZ) ? base.transform.position.z : (target.transform.position.z + zOffset));
			base.transform.position = new Vector3(x, y, z);
			if (useRotation)
			{
				base.transform.rotation = target.transform.rotation;
			}
		}
		else if (playerControls.player != null)
		{
			target = playerControls.player;
		}
	}
}
