using UnityEngine;

/// <summary>
/// Menu-scene parent of the objects that live for the whole session, sceneObjMgr among them. It
/// survives scene loads; sceneObjectsManager.destroySelf removes it on the way back to the menu.
/// </summary>
public class persistentDataParent : MonoBehaviour {

	public static persistentDataParent Instance;

	/// <summary>
	/// Kept inactive by mainMenuUserUI until the signed-in user's save data is loaded.
	/// </summary>
	public sceneObjectsManager sceneObjMgr;

	void Awake () {
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}
}
