/*
 * Uses the same activation steps as the basic puzzle switch and adds a colour fade. Each
 * activation picks activeColor or inactiveColor from the new isActive, and Update blends one
 * material's colour property toward it. Start fetches targetMat from the renderer's materials
 * array at index targetMaterial, so the renderer must exist and the index must be in range. Start
 * also applies the colour for the starting state.
 */
using UnityEngine;
using System.Collections;

public class puzzleMaterial : MonoBehaviour
{
	public Renderer targetRenderer;
	public bool isActive;
	public bool oneTimeUse;
	public bool activateWithBullet;
	public float activationDelay;
	public int targetMaterial;
	public Color inactiveColor;
	public Color activeColor;
	public AudioClip activationSound;
	[Header("Activate something once this gets activated")]
	public GameObject[] targetActivate;
	[Header("Use this only if multiple things need to be active before this is activated")]
	public GameObject[] requiredActivations;
	public float animationSpeed = 1f;
	public string colorProperty = "_Color";

	bool alreadyUsed;
	Material targetMat;
	Color targetColor;
	float goTime;
	bool allActive;
	bool activated;

	void Start()
	{
		if (!targetRenderer)
		{
			targetRenderer = GetComponent<Renderer>();
		}

		targetMat = targetRenderer.materials[targetMaterial];
		doAnimation();
	}

	void Update()
	{
		// doAnimation resets goTime to 0, and it then grows by animationSpeed per second. Each
		// frame lerps from the current colour, so the change is fast at first. The colour reaches
		// the target once goTime hits 1, for example after 0.5 s at speed 2.
		goTime += Time.deltaTime * animationSpeed;
		targetMat.SetColor(colorProperty, Color.Lerp(targetMat.GetColor(colorProperty), targetColor,goTime));
	}

	//called by object being hit by bullet
	public void gotHit(float amount)
	{
		if (activateWithBullet)
		{
			callEvent();
		}
	}
	
	public void callEvent()
	{
		if (!alreadyUsed)
		{
			if (requiredActivations.Length > 0)
			{
				StartCoroutine(setupActivations());
			}
			else
			{
				StartCoroutine(doDelay());
			}
		}
	}
	
	IEnumerator doDelay()
	{
		yield return new WaitForSeconds(activationDelay);
		doEvent();
	}
	
	//called by callEvent when all preconditions are met
	public void doEvent()
	{
		if (oneTimeUse)
		{
			alreadyUsed = true;
		}
		
		//toggle activation
		if (!isActive)
		{
			isActive = true;
		}
		else
		{
			isActive = false;
		}
		activateTargets();
		// Runs after the toggle, so the fade heads to the colour of the new state.
		doAnimation();

		if (GetComponent<AudioSource>())
		{
			GetComponent<AudioSource>().PlayOneShot(activationSound);
		}
	}
	
	void activateTargets()
	{
		if (targetActivate == null)
		{
			return;
		}
		for (int i=0; i < targetActivate.Length; i++)
		{
			if (targetActivate[i] != null)
			{
				targetActivate[i].SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void doAnimation()
	{
		goTime = 0;
		activated = true;

		if (isActive)
		{
			targetColor = activeColor;
		}
		else
		{
			targetColor = inactiveColor;
		}
	}

	public void checkActivation(GameObject other)
	{
		other.SendMessage("receiveActivations",isActive);
	}
	
	IEnumerator setupActivations()
	{
		// Reset before checking, so replies from required objects can only lower it.
		allActive = true;
		for(int i=0;i<requiredActivations.Length;i++)
		{
			requiredActivations[i].SendMessage("checkActivation",gameObject,SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
		}
		
		StartCoroutine(waitForActivations());
	}
	
	public void receiveActivations(bool t)
	{
		if (allActive)
		{
			allActive = t;
		}
	}
	
	IEnumerator waitForActivations()
	{
		yield return new WaitForSeconds(.1f);
		
		if (allActive)
		{
			StartCoroutine(doDelay());
		}
	}
}
