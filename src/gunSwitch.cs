/*
 * UI button relay that forwards weapon switching to playerWeapons and swaps its own Image sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class gunSwitch : MonoBehaviour
{
	public string[] weaponList;

	private Image buttonImage;

	public playerWeapons pWeapons;

	private void Start()
	{
		buttonImage = GetComponent<Image>();
	}

	private void Update()
	{
	}

	private void updateImage()
	{
		Sprite currentWeaponImage = pWeapons.getCurrentWeaponImage();
		buttonImage.sprite = currentWeaponImage;
	}

	public void switchWeapon()
	{
		pWeapons.switchWeapon();
	}

	public void updateButtonImage(Sprite img)
	{
		// Before Start has cached the Image, a call leaves the sprite unchanged.
		if ((bool)buttonImage)
		{
			buttonImage.sprite = img;
		}
	}
}
