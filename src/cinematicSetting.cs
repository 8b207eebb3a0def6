/*
 * Polls the cinematic option every frame and reapplies only when it changes: 0 turns off the
 * vignette and vintage effects on this object, and any other value turns them on.
 */
using UnityEngine;
using TOZ.ImageEffects;

public class  cinematicSetting: MonoBehaviour {
	/// <summary>
	/// Starts at -1 so the first Update applies the current option, unless that option is also -1.
	/// </summary>
	private int curSetting = -1;
	
	// Update is called once per frame
	void Update () {
		if (this.curSetting != optionsManager.cinematicValue) {
			this.curSetting = optionsManager.cinematicValue;
			this.updateSetting();
		}
	}
	
	private void updateSetting () {
		PP_Vignette v = this.GetComponent<PP_Vignette>();
		PP_Vintage c = this.GetComponent<PP_Vintage>();
		
		if (v) {
			if (this.curSetting == 0) {
				v.enabled = false;
			} else {
				v.enabled = true;
			}
		}
		
		if (c) {
			if (this.curSetting == 0) {
				c.enabled = false;
			} else {
				c.enabled = true;
			}
		}
	}

}
