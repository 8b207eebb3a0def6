/*
 * Shows the saved integer stored under playerPref in a text mesh.
 */
using UnityEngine;

public class gunQuantity : MonoBehaviour
{
	public TextMesh quantityText;

	public string playerPref;

	private void Start()
	{
		updateQuantity();
	}

	private void Update()
	{
	}

	public void updateQuantity()
	{
		quantityText.text = saveManager.GetInt(playerPref).ToString();
	}
}
