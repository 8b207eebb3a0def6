/*
 * Switches a checkbox image between the active and inactive sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class checkboxManager : MonoBehaviour
{
	public Sprite active;
	public Sprite inactive;
	public bool isChecked = true;

	public void changeState()
	{
		if (isChecked)
		{
			isChecked = false;
		}
		else
		{
			isChecked = true;
		}

		updateGraphic();

		// A user toggle notifies the options manager with updatingValues and then
		// endUpdatingValue; setValue only changes the state and graphic.
		optionsManager.options.updatingValues();
		optionsManager.options.endUpdatingValue();
	}

	public void setValue(int num)
	{
		// 0 unchecks; any other value, negatives included, checks.
		if (num == 0)
		{
			isChecked = false;
		}
		else
		{
			isChecked = true;
		}
		
		updateGraphic();
	}

	public void updateGraphic()
	{
		if (isChecked)
		{
			GetComponent<Image>().sprite = active;
		}
		else
		{
			GetComponent<Image>().sprite = inactive;
		}
	}
}
