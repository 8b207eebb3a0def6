/*
 * Sends one progress update for progressId to the side mission manager, with an optional
 * notification and an optional named sound. canUse limits this to once per instance, and callEvent
 * is an alias for checkProgress.
 */
using UnityEngine;

public class sideMissionProgress : MonoBehaviour {

	public string progressId;
	public string notificationMessage = string.Empty;
	public string sfxManagerSoundName = string.Empty;

	private bool canUse = true;

	public void checkProgress()
	{
		if(canUse && sideMissionManager.manager)
		{
			sideMissionManager.manager.updateMissionProgress(progressId);
			if(notificationMessage!=string.Empty)
			{
				notificationManager.notify.showNotification(notificationMessage,1.5f,null,false);
			}
			if(sfxManagerSoundName!=string.Empty)
			{
				sfxManager.sfx.PlaySingleSoundName(sfxManagerSoundName);
			}
			canUse = false;
		}
	}

	public void callEvent()
	{
		checkProgress();
	}

}
