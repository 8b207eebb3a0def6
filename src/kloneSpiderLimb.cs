/*
 * Passes hits on one leg or turret piece to the boss, with limbNum as the index for limbHit or
 * turretHit. Explosions count as ordinary hits.
 */
using UnityEngine;

public class kloneSpiderLimb : MonoBehaviour
{
	[System.Serializable]
	public enum limbTypes
	{
		leg,
		turret
	}
	
	public kloneSpiderBoss bossScript;
	public limbTypes limbType;
	public int limbNum;
	
	public void gotHit(float amount)
	{
		if (limbType == limbTypes.leg)
			bossScript.limbHit(amount, limbNum);
		
		if (limbType == limbTypes.turret)
			bossScript.turretHit(amount, limbNum);
	}
	
	public void explosionHit(float amount)
	{
		gotHit(amount);
	}
}
