/*
 * Shakes the camera, and an optional gun transform, around their start positions for a timed
 * period, and sets the camera background from colorManager. The shake methods set an intensity and
 * start a coroutine that raises isShaking, triggers controller vibration and restores the position
 * when its wait ends. While the flag is up, Update eases toward random targets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class cameraManager : MonoBehaviourSingleton<cameraManager>
{
	public Transform gun;

	public bool checkAlwaysStatic;

	private Vector3 origPos;

	private Vector3 origGunPos;

	private Vector3 shakePos;

	private Vector3 endShake;

	private float shakeInterval;

	private bool isShaking;

	private float origIntensity;

	private Camera thisCam;

	public float shakeIntensity = 1f;

	public float shakeSpeed = 35f;

	public bool affectCameraColor = true;

	public Camera cam
	{
		get
		{
			return thisCam;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Overwrites whatever instance the base class registered, so the most recently awakened
		// cameraManager becomes the singleton.
		m_Instance = this;
		thisCam = GetComponent<Camera>();
		if ((bool)thisCam)
		{
			thisCam.depthTextureMode = DepthTextureMode.Depth;
		}
	}

	private void OnEnable()
	{
		if (affectCameraColor)
		{
			GetComponent<Camera>().backgroundColor = colorManager.cameraColor;
		}
	}

	private void Start()
	{
		origIntensity = shakeIntensity;
		origPos = transform.localPosition;
		if ((bool)gun)
		{
			origGunPos = gun.localPosition;
		}
		if (affectCameraColor)
		{
			GetComponent<Camera>().backgroundColor = colorManager.cameraColor;
		}
	}

	private void Update()
	{
		if (isShaking)
		{
			// shakeInterval counts down from 1 at shakeSpeed per second, so with the default 35 a
			// new random target is picked about every 1/35 s.
			shakeInterval -= Time.deltaTime * shakeSpeed;
			if (shakeInterval < 0f)
			{
				shakeInterval = 1f;
				endShake = new Vector3(Random.Range(0f - shakeIntensity, shakeIntensity), Random.Range(0f - shakeIntensity, shakeIntensity), Random.Range(0f - shakeIntensity, shakeIntensity));
			}
			// The offset eases toward the target instead of jumping, and each axis stays within
			// ±shakeIntensity.
			shakePos = Vector3.Lerp(shakePos, endShake, shakeSpeed * Time.deltaTime);
			if ((bool)gun)
			{
				// The gun moves at one twentieth of the camera offset, so a 0.5 offset moves it
				// 0.025.
				gun.transform.localPosition = origGunPos + shakePos / 20f;
			}
			transform.localPosition = origPos + shakePos;
		}
		else
		{
			shakePos = Vector3.zero;
		}
		// With checkAlwaysStatic, a camera that is not the singleton's camera takes the instance
		// back every frame.
		if (checkAlwaysStatic && (bool)thisCam && thisCam != Instance.cam)
		{
			m_Instance = this;
		}
	}

	public void doCameraShake(float time)
	{
		// Restores the intensity saved in Start, because doLowCameraShake may have lowered it.
		shakeIntensity = origIntensity;
		if (base.gameObject.activeInHierarchy)
		{
			// Unity cannot start a coroutine on an inactive object, so the shake is skipped there.
			StartCoroutine(applyShake(time));
		}
	}

	public void doLowCameraShake(float time)
	{
		shakeIntensity = origIntensity * 0.25f;
		if (base.gameObject.activeInHierarchy)
		{
			StartCoroutine(applyShake(time));
		}
	}

	public void stopShake()
	{
		isShaking = false;
		transform.localPosition = origPos;
	}

	private IEnumerator applyShake(float amount)
	{
		isShaking = true;
		ControllerVibrationHelper.Instance.DoVibration(1f, amount);
		// Overlapping shakes each clear isShaking when they finish, so the earliest one to end
		// stops the shake.
		yield return new WaitForSeconds(amount);
		isShaking = false;
		base.transform.localPosition = origPos;
	}

	private void OnDisable()
	{
		// The coroutine stops with the object, so the position is restored here if the object is
		// disabled mid-shake.
		if (isShaking)
		{
			isShaking = false;
			transform.localPosition = origPos;
		}
	}
}
