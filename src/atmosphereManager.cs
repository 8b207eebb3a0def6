using UnityEngine;

/// <summary>
/// Sets up a planet's conditions (temperature, density, wind, livability, time of day) and its
/// colours, and applies the colours to the scene and the shared terrain materials.
/// Temperature runs from -400 to 1600: the landing advice and conditionManager read -400 to -250 as
/// extreme cold, to -100 cold, to 400 safe, to 1000 hot and to 1600 extreme heat. Density and
/// livability are percentages, wind 0 to 30 (windParticle: speed / 10, rate * 10), and time of day
/// 0 dawn, 1 day, 2 dusk, 3 night (ambienceManager shows stars and moon at 3).
/// </summary>
public class atmosphereManager : MonoBehaviour {

	public static atmosphereManager atmosphere;

	public static int timeOfDay = 1;
	public static float planetTemperature = 72f;
	public static float atmosphereDensity = 85f;
	public static float windSpeed = 10f;
	public static int livability = 100;

	public Material groundMaterial;
	public Material wallMaterial;
	public Material rockMaterial;
	public Material barkMaterial;
	public Material foliageMaterial;
	public Material glowMaterial;

	float mandelStep = 0.001f;
	float mandelShape = 0.45f;

	void Awake () {
		atmosphere = this;
	}

	// Scenes bring their own render settings, so the planet's fog and ambient light are put back
	// on every load.
	void OnLevelWasLoaded (int level) {
		resetGameColors();
	}

	/// <summary>
	/// Rolls density, livability and wind from the current Random state (solarsystemManager calls
	/// this per planet after seeding Random with the system's seed).
	/// </summary>
	public void setupAtmosphere () {
		atmosphereDensity = Random.Range(10f, 100f);
		livability = Random.Range(0, 101);
		windSpeed = Random.Range(0f, 30f);
	}

	/// <summary>
	/// A whole planet (conditions, time of day, colours) from the current Random state.
	/// </summary>
	public void forceGenerateAtmosphere () {
		planetTemperature = Random.Range(-400f, 1600f);
		setupAtmosphere();
		timeOfDay = Random.Range(0, 4);

		colorManager.groundColor = randomColor();
		colorManager.groundColor2 = randomColor();
		colorManager.wallColor = randomColor();
		colorManager.rockColor = randomColor();
		colorManager.barkColor = randomColor();
		colorManager.foliageColor = randomColor();
		colorManager.glowColor = randomColor();
		colorManager.fogColor = randomColor();

		// Dawn and dusk warm the sky, night darkens it.
		if (timeOfDay == 0 || timeOfDay == 2) {
			colorManager.fogColor = Color.Lerp(colorManager.fogColor, new Color(1f, 0.5f, 0.2f, 1f), 0.4f);
		}
		if (timeOfDay == 3) {
			colorManager.fogColor = colorManager.fogColor * 0.25f;
			colorManager.fogColor.a = 1f;
		}
		colorManager.cameraColor = colorManager.fogColor;
		colorManager.ambientColor = Color.Lerp(colorManager.fogColor, Color.white, 0.5f);

		resetGameColors();
		updateTerrainColors();
	}

	/// <summary>
	/// The planet of the given seed (0: the current planet, saved as currentPlanetSeed). Everything
	/// is derived from the seed; the conditions the map showed for this planet (saved when it was
	/// chosen) are kept, so the landing advice matches the planet.
	/// </summary>
	public void seedSetupAtmosphere (int seed) {
		int savedSeed = saveManager.GetInt("currentPlanetSeed");
		if (seed == 0) seed = savedSeed;

		Random.InitState(seed);
		forceGenerateAtmosphere();

		if (seed == savedSeed && saveManager.HasKey("currentPlanetTemp")) {
			planetTemperature = saveManager.GetFloat("currentPlanetTemp");
			atmosphereDensity = saveManager.GetFloat("currentPlanetDensity");
			livability = saveManager.GetInt("currentPlanetLivability");
			windSpeed = saveManager.GetFloat("currentPlanetWindspeed");
		}
	}

	/// <summary>
	/// How the second ground colour spreads over the terrain; applied by updateTerrainColors.
	/// </summary>
	public void setMandelValues (float step, float shape) {
		mandelStep = step;
		mandelShape = shape;
	}

	/// <summary>
	/// Fog, ambient light and the main camera's background take colorManager's colours.
	/// </summary>
	public void resetGameColors () {
		RenderSettings.fogColor = colorManager.fogColor;
		RenderSettings.ambientLight = colorManager.ambientColor;

		cameraManager camM = MonoBehaviourSingleton<cameraManager>.Instance;
		if (camM && camM.affectCameraColor && camM.cam) {
			camM.cam.backgroundColor = colorManager.cameraColor;
		}
	}

	/// <summary>
	/// The shared terrain materials take colorManager's colours.
	/// </summary>
	public void updateTerrainColors () {
		if (groundMaterial) {
			groundMaterial.color = colorManager.groundColor;
			groundMaterial.SetColor("_Color2", colorManager.groundColor2);
			groundMaterial.SetFloat("_MandelStep", mandelStep);
			groundMaterial.SetFloat("_MandelShape", mandelShape);
		}
		if (wallMaterial) wallMaterial.color = colorManager.wallColor;
		if (rockMaterial) rockMaterial.color = colorManager.rockColor;
		if (barkMaterial) barkMaterial.color = colorManager.barkColor;
		if (foliageMaterial) foliageMaterial.color = colorManager.foliageColor;
		if (glowMaterial) glowMaterial.color = colorManager.glowColor;
	}

	Color randomColor () {
		return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
	}
}
