using UnityEngine;

/// <summary>
/// The current planet's colours. atmosphereManager fills them from the planet seed, story planets
/// overwrite them (staticPlanetColor, storyManager), and cameras, clouds and wind read them.
/// </summary>
public static class colorManager
{
	public static Color cameraColor = new Color(0f, 0f, 0f, 1f);
	public static Color fogColor = Color.gray;
	public static Color foliageColor = new Color(0.3f, 0.6f, 0.3f, 1f);
	public static Color wallColor = Color.gray;
	public static Color rockColor = Color.gray;
	public static Color groundColor = Color.gray;
	public static Color groundColor2 = Color.gray;
	public static Color glowColor = Color.white;
	public static Color barkColor = Color.gray;
	public static Color ambientColor = Color.white;
}
