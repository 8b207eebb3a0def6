/*
 * Bobs the object's local height on a sine wave while grounded or walking. After a fast rise it
 * switches to offsetting and tilting the object by vertical velocity until landing. CalcNewFreq
 * shifts the phase so that a change of frequency does not make the wave jump.
 */
using System;
using UnityEngine;

public class gunBob : MonoBehaviour
{
	public CharacterController targetC;

	public float amplitude = 2f;

	public float frequency = 0.5f;

	private float origY;

	private float _frequency;

	private float phase;

	private bool canJumpAnim;

	private void Start()
	{
		origY = base.transform.localPosition.y;
		_frequency = frequency;
	}

	private void Update()
	{
		if (targetC.isGrounded)
		{
			canJumpAnim = false;
		}
		else if (targetC.velocity.y > 2f)
		{
			canJumpAnim = true;
		}
		if (!canJumpAnim)
		{
			// Normalizing makes the frequency 11 at any horizontal speed and 0 when still.
			frequency = new Vector3(targetC.velocity.x, 0f, targetC.velocity.z).normalized.magnitude * 11f;
			CalcNewFreq();
            base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, new Vector3(base.transform.localPosition.x, origY + Mathf.Sin(Time.time * frequency + phase) / 500f, base.transform.localPosition.z), Time.deltaTime * 16f);

		}
		else if (Time.timeScale > 0f)
		{
			// Rising lowers the object: a vertical speed of 5 gives -0.015, clamped to ±0.03. The
			// same value is used as the z angle in degrees.
			float num = targetC.velocity.y * -0.003f;
			num = Mathf.Clamp(num, -0.03f, 0.03f);
			base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, new Vector3(base.transform.localPosition.x, num + origY, base.transform.localPosition.z), Time.deltaTime * 16f);
			base.transform.localRotation = Quaternion.Lerp(base.transform.localRotation, Quaternion.Euler(base.transform.localEulerAngles.x, base.transform.localEulerAngles.y, num), Time.deltaTime * 16f);
		}
	}

	private void CalcNewFreq()
	{
		// The new phase is the old angle minus the new unshifted angle, keeping the sine
		// continuous. For example, an old angle of 1.0 and a new one of 3.0 give a phase of -2.0.
		float num = (Time.time * _frequency + phase) % ((float)Math.PI * 2f);
		float num2 = Time.time * frequency % ((float)Math.PI * 2f);
		phase = num - num2;
		_frequency = frequency;
	}
}
