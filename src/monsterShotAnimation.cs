/*
 * Each enable makes the boss shoot spikes when its canUseSpikes flag is set.
 */
using UnityEngine;

public class monsterShotAnimation : MonoBehaviour {

	public bigMonsterBoss bossScript;

	void OnEnable () {
		if (bossScript.canUseSpikes) {
			bossScript.shootSpikes();
		}
	}

}
