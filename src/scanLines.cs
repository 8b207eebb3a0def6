using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The outline lines of a scan slot on the sell screen: highlighted when the slot is selected,
/// plain when it holds a scan, dim when it is empty.
/// </summary>
public class scanLines : MonoBehaviour {

	public Graphic[] lines;
	public Color selectedColor = new Color(0f, 0.5f, 1f, 1f);
	public Color filledColor = Color.white;
	public Color emptyColor = new Color(1f, 1f, 1f, 0.25f);

	public void updateSelected (bool selected, bool hasScan) {
		Color color = selected ? selectedColor : (hasScan ? filledColor : emptyColor);
		for (int i = 0; i < lines.Length; i++) {
			lines[i].color = color;
		}
	}
}
