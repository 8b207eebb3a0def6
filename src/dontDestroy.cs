using UnityEngine;

/// <summary>
/// Marks an object that sceneObjectsManager carries from scene to scene.
/// </summary>
public class dontDestroy : MonoBehaviour {

	/// <summary>
	/// Called once the object is a root, as DontDestroyOnLoad needs.
	/// </summary>
	public void setDontDestroy () {
		DontDestroyOnLoad (gameObject);
	}
}
