/*
 * Overwrites the linked toolTip's text with newTip each time this component is enabled.
 */
using UnityEngine;

public class changeTooltipOnEnable : MonoBehaviour
{
	public toolTip toolTip;
	public string newTip;

	void OnEnable()
	{
		toolTip.tip = newTip;
	}
}
