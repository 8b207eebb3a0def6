/*
 * Moves each target RectTransform to the local position of its mobile entry on enable, or on
 * demand from the inspector context menu. Only mobile entries are applied; the running platform is
 * not checked.
 */
using UnityEngine;

public class mobileMoveUI : MonoBehaviour {

	public enum platforms {standalone, mobile, console}

	[System.Serializable]
	public class moveForType {
		public platforms platform;
		public Vector2 localPosition = Vector2.zero;
	}

	[System.Serializable]
	public class targetUI {
		public RectTransform target;
		public moveForType[] moveTypes;
	}

	public targetUI[] moveUI;

	void OnEnable () {
		doChanges ();
	}

	[ContextMenu("Do Platform Move")]
	void DoChanges () {
		doChanges ();
	}

	void doChanges () {
		for (int i = 0; i < moveUI.Length; i ++) {
			moveForType[] t = moveUI[i].moveTypes;
			for (int j = 0; j < t.Length; j ++) {
				if (t[j].platform == platforms.mobile)
				{
					moveUI[i].target.localPosition = t[j].localPosition;
					// A mobile y above 500 also hides the target.
					if (t[j].localPosition.y > 500) {
						moveUI[i].target.gameObject.SetActive (false);
					}
				}
			}
		}
	}

}
