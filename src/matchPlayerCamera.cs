/*
 * Sets this camera's background to colorManager.cameraColor at Start, and again every frame when
 * useUpdate is on.
 */
using UnityEngine;

public class matchPlayerCamera : MonoBehaviour
{
	public bool useUpdate;

	private Camera c;

	private void Start()
	{
		c = GetComponent<Camera>();
		if (c != null)
		{
			c.backgroundColor = colorManager.cameraColor;
		}
	}

	private void Update()
	{
		if (useUpdate && c != null)
		{
			c.backgroundColor = colorManager.cameraColor;
		}
	}
}
