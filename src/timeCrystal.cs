/*
 * The first time a Morphite-tagged object enters, it is sent to morphiteTargetPos and the save
 * flag is set. sceneTrigger appears after 2 seconds, and after delay seconds in total the frozen
 * animator ramps up, a time blast expands and the camera shakes. cTrigger stays hidden on load
 * until the flag is saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class timeCrystal : MonoBehaviour
{
	public float delay = 5;
	public Transform morphiteTargetPos;
	public Transform timeBlast;
	public GameObject sceneTrigger;
	public GameObject cTrigger;

	private float speed = 1;
	private Animator animator;
	private bool used;
	private bool scalingBlast;
	private float blastCounter;


	void Start ()
	{
		animator = GetComponent<Animator>();
		animator.speed = 0;
		if(saveManager.GetInt("didTimeCrystal") == 0)
		{
			cTrigger.SetActive(false);
		}
	}
	
	void Update ()
	{
		if(scalingBlast)
		{
			// The blast grows faster over time as speed climbs by 2 per second, and it is hidden
			// at zero scale after 10 seconds.
			timeBlast.localScale += Vector3.one * Time.deltaTime * 50 * speed;
			speed += Time.deltaTime * 2;		
			blastCounter += Time.deltaTime;

			if(blastCounter > 10)
			{
				timeBlast.localScale = Vector3.zero;
				scalingBlast = false;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Morphite" && !used)
		{
			used = true;
			other.GetComponent<morphitePickup>().setCrystalTarget(morphiteTargetPos);
			StartCoroutine(doActivation());
		}
	}

	IEnumerator doActivation()
	{
		cTrigger.SetActive(true);
		saveManager.SetInt("didTimeCrystal",1);

		yield return new WaitForSeconds(2f);
		sceneTrigger.SetActive(true);

		// With the default delay of 5, this waits 3 more seconds.
		yield return new WaitForSeconds(delay - 2f);
		
		StartCoroutine(rampUpAnimator());
	}

	IEnumerator rampUpAnimator()
	{
		float s = 0;

		while(s < 1)
		{
			// The speed rises by a third per second, so the ramp takes about 3 seconds.
			s += Time.deltaTime/3;
			animator.speed = s;

			yield return new WaitForEndOfFrame();
		}
		scalingBlast = true;
		cameraManager.Instance.doCameraShake(0.75f);
	}

	IEnumerator delayCutscene()
	{
		yield return new WaitForSeconds(1f);
	}
	
}
