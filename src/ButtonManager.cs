using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives a button the controller selection when it is enabled, if selectOnEnable is set.
/// </summary>
public class ButtonManager : MonoBehaviour {

	public bool selectOnEnable;

	void OnEnable () {
		RecheckForSelectOnEnabled ();
	}

	/// <summary>
	/// For a ButtonManager added at run time: OnEnable ran before selectOnEnable could be set.
	/// </summary>
	public void RecheckForSelectOnEnabled () {
		if (selectOnEnable && gameObject.activeInHierarchy) {
			GetComponent<Selectable> ().Select ();
		}
	}
}
