/*
 * On Start, schedules each entry's target to receive a "callEvent" message after its delay, with
 * all delays measured from Start. Targets that are null or destroyed by then are skipped, and
 * targets without a receiver raise no error.
 */
using UnityEngine;
using System.Collections;

public class automaticPuzzle : MonoBehaviour {
	public autoActive[] activate;
	// Use this for initialization
	void Start () {
		for(int i = 0; i < activate.Length; i++) {
			StartCoroutine(doDelay(activate[i].delay, activate[i].target));
		}
	}

	IEnumerator doDelay(float delay, GameObject target) {
		yield return new WaitForSeconds(delay);

		if(target != null) {
			target.SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
		}
	}

	[System.Serializable]
	public class autoActive {
		public GameObject target;
		public float delay;
	}
}
