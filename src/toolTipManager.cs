/*
 * Each frame casts a ray forward from this transform. When it hits a new transform, updateTarget
 * reads its toolTip and resets the fade. Within 10 units the tip text and any button glyph show.
 * After 1.5 seconds the alpha fades at one unit per second and the tip clears at zero. forceOff,
 * which the text panel sets, clears the tip every frame. Targets carrying carryObject or
 * temporaryWeapon also turn on the pickup button.
 */
using UnityEngine;
using UnityEngine.UI;

public class toolTipManager : MonoBehaviour {
	public Text tipText;

	public ConsoleButtonSprite consoleButtonSprite;
	private Image consoleButtonImage;

	RaycastHit hit;
	Transform targetObj;
	string targetText;
	public static bool showingButton;
	public static bool forceOff = false;

	float counter;
	bool checkedButton = false;

	JoystickButton targetJoystickButton = JoystickButton.None;

	float alpha = 1.0f;
	// Use this for initialization
	void Awake () {
		if(consoleButtonSprite != null)
			consoleButtonImage = consoleButtonSprite.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!forceOff)
		{
			if(Physics.Raycast(transform.position, transform.forward * 1000.0f, out hit))
			{
				if(hit.transform != targetObj)
				{
					targetObj = hit.transform;
					updateTarget();
				}
				if(hit.transform == targetObj)
				{
					if(hit.distance < 10.0f)
					{
						tipText.text = targetText;
						SetConsoleButtonImage(targetJoystickButton);

						// counter and alpha reset only when the target changes, so one object
						// shows for 1.5 s, fades over 1 s, then stays blank while still in view.
						counter += Time.deltaTime;
						if(counter > 1.5f)
						{
							alpha -= Time.deltaTime;
							if(alpha <= 0.0f)
							{
								clearToolTip();
							}
							
						}
					}
					else
					{
						clearToolTip();
						// Clearing targetObj makes a later hit on the same object count as new,
						// which restores the text and alpha.
						targetObj = null;
					}
				}
				else
					clearToolTip();
			}
			else
				clearToolTip();
		}

		else
			clearToolTip();

		// The alpha is applied every frame, even after a clear, so the next target starts from
		// whatever updateTarget set.
		Color col = new Color(1.0f, 1.0f, 1.0f, alpha);
		tipText.color = col;
		if(consoleButtonImage != null)
			consoleButtonImage.color = col;



	}
	private void SetConsoleButtonImage(JoystickButton a_JoystickButton)
	{
		if(consoleButtonSprite != null)
		{
			if(a_JoystickButton == JoystickButton.None)
				consoleButtonSprite.gameObject.SetActive(false);
			else
			{
				showingButton = true;
				consoleButtonSprite.gameObject.SetActive(true);
				consoleButtonSprite.m_ButtonType = a_JoystickButton;
				consoleButtonSprite.ReAssign();
			}
		}
	}
	void updateTarget()
	{
		toolTip tip = targetObj.GetComponent<toolTip>();
		if((tip && !tip.isDisabled))
		{
			targetText = tip.getTip();
			targetJoystickButton = tip.getJoystickButton();

			alpha = 1.0f;
			counter = 0.0f;
			showingButton = true;
			// Re-arms clearToolTip so the pickup button is switched off once when this target is
			// lost.
			checkedButton = false;
			if(pickupButton.button != null)
				checkPickup(targetObj);
		}
		else
		{
			clearToolTip();
		}
	}

	void clearToolTip()
	{
		targetText = string.Empty;
		tipText.text = string.Empty;
		showingButton = false;
		targetJoystickButton = JoystickButton.None;

		if(consoleButtonSprite)
			SetConsoleButtonImage(targetJoystickButton);

		// The guard calls clearPickup once per lost target instead of every frame that shows no
		// tip.
		if(!checkedButton)
		{
			checkedButton = true;
			if(pickupButton.button != null)
				clearPickup();
		}
	}

	void checkPickup(Transform tgt)
	{
		carryObject carry = tgt.GetComponent<carryObject>();
		if(carry)
		{
			pickupButton.button.setButtonState(true, "Pick Up", tgt.gameObject);
		}

		temporaryWeapon newWpn = tgt.GetComponent<temporaryWeapon>();
		if(newWpn)
		{
			pickupButton.button.setButtonState(true, "Pick Up", tgt.gameObject);
		}
	}

	void clearPickup()
	{
		pickupButton.button.setButtonState(false, string.Empty, null);
	}
}
