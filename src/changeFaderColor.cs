/*
 * Sets targetImage to newColor once, when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class changeFaderColor : MonoBehaviour
{
	public Color newColor;
	public Image targetImage;

	void Start()
	{
		targetImage.color = newColor;
	}
}
