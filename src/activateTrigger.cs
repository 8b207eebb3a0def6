/*
 * When this component is enabled or disabled, whichever triggerType selects, sets every non-null
 * target active or inactive, whichever activationType selects. It fires again on each matching
 * enable or disable.
 */
using UnityEngine;

public class activateTrigger : MonoBehaviour
{
	public tType triggerType;
	public aType activationType;
	public GameObject[] targets;

	[System.Serializable]
	public enum aType
	{
		activate,
		deactivate
	}
	[System.Serializable]
	public enum tType
	{
		onEnable,
		onDisable
	}

	void OnEnable()
	{
		if (triggerType == tType.onEnable)
		{
			if (activationType == aType.activate)
			{
				setState(true);
			}

			if (activationType == aType.deactivate)
			{
				setState(false);
			}
		}
	}

	/// <summary>
	/// Runs when this component or its GameObject is disabled, so targets elsewhere can be switched
	/// as this object turns off.
	/// </summary>
	void OnDisable()
	{
		if (triggerType == tType.onDisable)
		{
			if (activationType == aType.activate)
			{
				setState(true);
			}

			if (activationType == aType.deactivate)
			{
				setState(false);
			}
		}
	}

	/// <summary>
	/// Empty array slots are skipped, not treated as errors.
	/// </summary>
	private void setState(bool state)
	{
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i] != null)
			{
				targets[i].SetActive(state);
			}
		}
	}
}
