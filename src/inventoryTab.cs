/*
 * Passes tabNum to the assigned inventoryManager's updateTab when pressed.
 */
using UnityEngine;

public class inventoryTab : MonoBehaviour {
	public int tabNum;
	public inventoryManager inv;

	public void tabPressed(){
		if (inv) {
			inv.updateTab (tabNum);
		}
	}
}
