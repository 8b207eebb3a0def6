using UnityEngine;

/// <summary>
/// A work spot for villagers: an interactiveNPC that walks into its trigger while the spot is free
/// is sent to walkPosition, turns to rotPosition and plays the workType animation.
/// </summary>
public class npcWorkObject : MonoBehaviour {

	public string workType;
	public Transform walkPosition;
	public Transform rotPosition;

	bool working;

	void OnTriggerEnter (Collider other) {
		if (!working) {
			interactiveNPC npc = other.GetComponent<interactiveNPC> ();
			if (npc && npc.setToWork (workType, walkPosition, rotPosition, this)) {
				setWorkingState (true);
			}
		}
	}

	/// <summary>
	/// The NPC frees the spot when its work time is over.
	/// </summary>
	public void setWorkingState (bool a_State) {
		working = a_State;
	}
}
