/*
 * After delay seconds from each callEvent, sets every Animator bool in trueParameters to true,
 * then every one in falseParameters to false, so a name in both lists ends false.
 */
using UnityEngine;
using System.Collections;

public class puzzleTriggerAnimate : MonoBehaviour
{
	public Animator targetAnimator;
	public string[] trueParameters;
	public string[] falseParameters;
	public float delay;

	public void callEvent()
	{
		StartCoroutine(doDelay());
	}

	IEnumerator doDelay()
	{
		yield return new WaitForSeconds(delay);
		doEvent();
	}

	void doEvent()
	{
		for(int i=0;i<trueParameters.Length;i++)
		{
			targetAnimator.SetBool(trueParameters[i],true);
		}

		for(int i=0;i<falseParameters.Length;i++)
		{
			targetAnimator.SetBool(falseParameters[i],false);
		}
	}
}
