using UnityEngine;

public static class TransformExtensions {

	/// <summary>
	/// Depth-first search of all descendants (not the transform itself) for the first one named
	/// a_Name; null when there is none.
	/// </summary>
	public static Transform FindChildRecursively (this Transform a_Parent, string a_Name) {
		for (int i = 0; i < a_Parent.childCount; i++) {
			Transform child = a_Parent.GetChild (i);
			if (child.name == a_Name) {
				return child;
			}
			Transform found = child.FindChildRecursively (a_Name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
