/*
 * Shakes this object's local position randomly for shakeTime seconds after a startTime delay, then
 * snaps it back to where it started.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class cutsceneShake : MonoBehaviour 
{
	public float startTime;
	public float shakeTime = 1f;
	public float shakeIntensity = 1f;
	public float shakeSpeed = 35;
	private bool isShaking = false;
	private Vector3 shakePos;
	private Vector3 endShake;
	private float shakeInterval = 0;
	private Vector3 origPos;

	public IEnumerator Start()
	{
		// The rest position is captured before the delay.
		origPos = transform.localPosition;
		yield return new WaitForSeconds(startTime);
		isShaking = true;
	}

	public void Update () 
	{
		if (isShaking) 
		{
			shakeTime -= Time.deltaTime;
			// shakeInterval falls from 1 by shakeSpeed per second, so a new random target is
			// chosen about shakeSpeed times a second, 35 at the default.
			shakeInterval -= Time.deltaTime * shakeSpeed;
			if (shakeInterval < 0) 
			{
				shakeInterval = 1;
				endShake = new Vector3 (Random.Range (-shakeIntensity, shakeIntensity), 
										Random.Range (-shakeIntensity, shakeIntensity), 
										Random.Range (-shakeIntensity, shakeIntensity));
			}									
			// The offset eases toward a target within ±shakeIntensity on each axis instead of
			// jumping to it.
			shakePos = Vector3.Lerp (shakePos, endShake, shakeSpeed * Time.deltaTime);
			// shakeTime is used up, so the shake plays only once.
			if (shakeTime <= 0) 
			{
				isShaking = false;
				transform.localPosition = origPos;
			}
		} 
		else 
			shakePos = Vector3.zero;							

		// The offset is applied only while shaking; the original position is restored when shaking ends.
		if (isShaking)
			transform.localPosition = origPos + shakePos;
	}
}
