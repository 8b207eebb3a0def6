/*
 * Starts a 0.1 s wait when it starts. Depending on action, doAction deactivates this object or
 * destroys every other MonoBehaviour on it.
 */
using UnityEngine;
using System.Collections;

public class checkMatchingStory : MonoBehaviour
{
	public int thisStoryId;

	public actionEnum action;

	[System.Serializable]
	public enum actionEnum
	{
		disableThisObject,
		removeAllScripts,
	}

	void Start()
	{
		StartCoroutine(delayCheck());
	}

	IEnumerator delayCheck()
	{
		yield return new WaitForSeconds(0.1f);
	}

	void doAction()
	{
		if (action == actionEnum.disableThisObject)
		{
			gameObject.SetActive(false);
		}

		if (action == actionEnum.removeAllScripts)
		{
			MonoBehaviour[] allScripts = gameObject.GetComponents<MonoBehaviour>();

			foreach (MonoBehaviour s in allScripts)
			{
				// Skips itself, so this component survives the removal.
				if (s != this)
				{
					Destroy(s);
				}
			}
		}
	}
}
