using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Added to a new object to go back to the main menu: the objects carried between scenes are
/// destroyed so the menu scene starts with fresh copies.
/// </summary>
public class destroyAndReload : MonoBehaviour {

	public void selfDestruct () {
		// destroySelf also takes the persistentDataParent with it. Before sign-in the manager has
		// never woken, so only the parent is left to remove.
		if (sceneObjectsManager.objManager) {
			sceneObjectsManager.objManager.destroySelf ();
			sceneObjectsManager.objManager = null;
		} else if (persistentDataParent.Instance) {
			Destroy (persistentDataParent.Instance.gameObject);
		}
		SceneManager.LoadScene ("menu");
	}
}
