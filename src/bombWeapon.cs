using UnityEngine;

public class bombWeapon : MonoBehaviour
{
	public TextMesh quantityText;
	public string playerPref;
	// Use this for initialization
	void Start ()
	{
		updateQuantity();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Shows the count saved under playerPref. Call this again after the count changes.
	/// </summary>
	public void updateQuantity()
	{
		quantityText.text = saveManager.GetInt(playerPref).ToString();
	}
}
