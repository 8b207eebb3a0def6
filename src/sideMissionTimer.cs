/*
 * A singleton HUD countdown for one timed side mission at a time. startTimer is ignored while a
 * countdown runs. FixedUpdate slides the panel toward activePosition or inactivePosition, counts
 * down and formats the text. At zero, a fail-type timer removes the saved mission and fires the
 * failure event, while a success-type timer reports its progress id. checkTurnOff stops the
 * countdown for a named mission without either outcome.
 */
using UnityEngine;
using UnityEngine.UI;

public class sideMissionTimer : MonoBehaviour {

	public static sideMissionTimer timer;

	public RectTransform timerRect;
	public Text timerText;

	public Vector3 activePosition = new Vector3(0,0,0);
	public Vector3 inactivePosition = new Vector3(0,1000,0);

	private bool usingTimer;

	private float currentTime;
	private string curProgressId = string.Empty;
	private string curMissionName = string.Empty;

	private missionTimerTrigger.endTypes endType;

	void Awake()
	{
		timer = this;
	}

	void FixedUpdate()
	{


			if(usingTimer)
			{
				if(timerRect)
				{
					// Moving a fixed fraction of the remaining distance each step, about 4 times
					// fixedDeltaTime, gives an eased slide in.
					timerRect.localPosition = Vector3.Lerp(timerRect.localPosition,activePosition,Time.fixedDeltaTime*4f);
				}

				currentTime-=Time.fixedDeltaTime;
				// Clamping at zero keeps the display from showing negative time after the end.
				currentTime = Mathf.Clamp(currentTime,0f,float.PositiveInfinity);

				if(currentTime<=0)
				{
				// Either end stops the timer, so a success sends its progress once.
				if(endType == missionTimerTrigger.endTypes.fail)
				{
					stopTimer(false);
				}else{
					stopTimerSuccess();
				}
				}

				string displayMessage = string.Empty;

				// At 60 seconds or less it shows tenths, for example "Mission Timer: 42.3". Above
				// that, 125.4 becomes (125.4 - 5.4) / 60 = 2 minutes and floor(5.4) = 5 seconds,
				// shown as "2:05".
				if(currentTime<=60)
				{
					displayMessage = "Mission Timer: " + currentTime.ToString("0.0");
				}else{
					//over 60 seconds display as min:s
					float minutes = Mathf.FloorToInt(((currentTime - currentTime % 60)/60));
					float seconds = Mathf.FloorToInt(currentTime % 60);
					displayMessage = "Mission Timer: " + minutes.ToString("0") + ":" + seconds.ToString("00");
				}
				if(timerText)
				{
					timerText.text = displayMessage;
				}
			
		}else{
			if(timerRect)
			{
				timerRect.localPosition = Vector3.Lerp(timerRect.localPosition,inactivePosition,Time.fixedDeltaTime*4f);
			}
		}
	}

	public void startTimer(float amount,string id,string name, missionTimerTrigger.endTypes et)
	{
		if(!usingTimer)
		{
			usingTimer = true;
			currentTime = amount;
			curProgressId = id;
			curMissionName = name;
			endType = et;
		}
	}

	public void stopTimer(bool success)
	{
		if(!success)
		{
			sideMissionManager.manager.removeSavedMission(curMissionName);
			notificationManager.notify.showNotification("Mission Failed: " + curMissionName,1.5f,null,false);
			sideMissionManager.missionFailedEvent.Invoke(curMissionName);
			sfxManager.sfx.PlayOneShotName("uiPositive");
		}
		usingTimer = false;
	}

	public void stopTimerSuccess()
	{
		usingTimer = false;
		sideMissionManager.manager.updateMissionProgress(curProgressId);
	}

	/// <summary>
	/// Stops the countdown only if it belongs to the named mission, with no notification, event or
	/// progress update.
	/// </summary>
	public void checkTurnOff(string nme)
	{
		if(curMissionName == nme)
		{
			usingTimer = false;
		}
	}

}
