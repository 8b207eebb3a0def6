using UnityEngine;

// Keeps the size and positition of a UI item constant.
public class uiMaintain : MonoBehaviour
{
	// Internal vars
	private Vector3 origPos;
	private Vector2 origScale;
	private RectTransform rect;

	// Use this for initialization
	void Start()
	{
		rect = GetComponent<RectTransform>();
		// Captured once in Start; any layout set after that is overwritten every frame.
		origPos = rect.position;
		origScale = rect.sizeDelta;
	}

	/// <summary>
	/// LateUpdate runs after other Update moves, so the stored values win each frame.
	/// </summary>
	void LateUpdate()
	{
		// Keeps the size/position constant.
		rect.position = origPos;
		rect.sizeDelta = origScale;
	}
}
