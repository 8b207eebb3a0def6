/*
 * Advances the global story by one step when the player enters this trigger, or on Start when
 * autoComplete is set, optionally after completeDelay seconds. The step is applied only if
 * completedId is the id right after storyManager.storyId, so a trigger cannot skip or replay
 * storylines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class storyTrigger : MonoBehaviour
{
	[Header("This id must match the id of the storyline that is next.")]
	public int completedId;
	public float completeDelay;
	public bool autoComplete;
	public bool eraseMissionUpdates = true;

	void Start ()
	{
		if(autoComplete)
		{
			doCompletion();
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if(other.tag == "Player")
		{
			doCompletion();
		}
	}

	void doCompletion()
	{
		if(completeDelay > 0)
		{
			StartCoroutine(doDelay());
		}
		else
		{
			doComplete();
		}
	}

	IEnumerator doDelay()
	{
		yield return new WaitForSeconds(completeDelay);
		doComplete();
	}

	void doComplete()
	{
		if(storyManager.story != null)
		{
			// For example, storyId 3 with completedId 4 completes; completedId 5 or 3 logs the
			// warning instead.
			if(storyManager.storyId + 1 == completedId)
			{
				Debug.Log("Story update triggered! Next storyline active: " + storyManager.story.getStoryName(completedId));
				saveManager.SetInt("doWayPointAnimation",1);
				// Clears the saved update text of the previous storyline, for example storyUpdate3
				// when completing 4.
				if(eraseMissionUpdates)
				{
					// Erase the last mission thing.
					saveManager.SetString("storyUpdate" + (completedId - 1),string.Empty);
				}
				storyManager.story.completedStory(completedId);
			}
			else
			{
				Debug.LogWarning("Not triggering storyTrigger because current story is [" + storyManager.storyId + "], and ID to unlock is [" + completedId + "] which would skip stories in between (or its already unlocked)!",this);
			}
		}
		else
		{
			Debug.LogError("Story manager was not available to update!");
		}
	}

	
	
}
