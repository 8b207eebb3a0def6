using UnityEngine;

// Makes a UI object spin.
public class uiSpin : MonoBehaviour {

	/// <summary>
	/// Negative values turn clockwise; -45 makes one full turn every 8 seconds, following
	/// timeScale.
	/// </summary>
	public float speed = -45f;

	private RectTransform rect;
	private float pos;

	// Use this for initialization
	void Start () {
		// Rotation is kept in its own float so it builds up over time instead of being read back
		// from the transform.
		rect = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		// Updates speed.
		pos = pos + Time.deltaTime * speed;
		rect.localRotation = Quaternion.Euler(0, 0, pos);
	}
}
