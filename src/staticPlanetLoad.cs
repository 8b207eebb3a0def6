using UnityEngine;

/// <summary>
/// Marks a story planet scene and the story step it belongs to: the pod leaves its weather to the
/// scene, and its cutscenes lock once the story has moved past storyId.
/// </summary>
public class staticPlanetLoad : MonoBehaviour {

	public static staticPlanetLoad load;

	public int storyId;

	void Awake () {
		load = this;
	}

	void OnDestroy () {
		if (load == this) load = null;
	}
}
