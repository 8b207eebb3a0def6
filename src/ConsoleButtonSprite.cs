using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image of a controller button: ReAssign shows the sprite listed for m_ButtonType.
/// </summary>
public class ConsoleButtonSprite : MonoBehaviour {

	public JoystickButton m_ButtonType;

	/// <summary>
	/// One sprite per JoystickButton value, in the enum's order.
	/// </summary>
	public Sprite[] m_ButtonSprites;

	public void ReAssign () {
		GetComponent<Image> ().sprite = m_ButtonSprites[(int)m_ButtonType];
	}
}
