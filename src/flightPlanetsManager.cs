using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The flight view of the current system: the planets (and the station) the ship can fly to, laid
/// out like the solar-system map, with their name labels. Arriving at one saves it as the current
/// planet the way the map's landing does.
/// </summary>
public class flightPlanetsManager : MonoBehaviour {

	/// <summary>
	/// One planet per ring, inner first; each sits on an orbit (its parent) turned about the sun.
	/// </summary>
	public flightPlanetTrigger[] planets;
	public flightPlanetTrigger[] stations;
	public Text[] planetLabels;

	string[] names = new string[3];
	float[] temps = new float[3];
	float[] densities = new float[3];
	int[] livabilities = new int[3];
	float[] windSpeeds = new float[3];
	int[] seeds = new int[3];
	string systemName = string.Empty;
	int currentSeed;

	/// <summary>
	/// Places planet num at the map's angle and keeps its data for landing.
	/// </summary>
	public void setPlanetRotation (int num, float rot, bool hasStation, string planetName, float temp, float density, int livability, float windSpeed, string sysName, int seed) {
		names[num] = planetName;
		temps[num] = temp;
		densities[num] = density;
		livabilities[num] = livability;
		windSpeeds[num] = windSpeed;
		seeds[num] = seed;
		systemName = sysName;

		Transform orbit = planets[num].transform.parent;
		orbit.gameObject.SetActive(true);
		orbit.localRotation = Quaternion.Euler(0, rot, 0);
		planets[num].setPlanetNum(num);
		stations[num].setPlanetNum(num);
		stations[num].gameObject.SetActive(hasStation);

		planetLabels[num].text = planetName + "\n" + temp.ToString("0") + "°";
		planetLabels[num].enabled = true;
	}

	/// <summary>
	/// The ship reached planet num (or its station): it becomes the current planet, as when landing
	/// from the map. Story planets keep their story conditions.
	/// </summary>
	public void setArrivedPlanet (int num, bool isStation) {
		int seed = seeds[num];
		if (isStation) {
			currentSeed = -seed;
			saveCurrent(systemName + " Station", 72, 85, 100, 0);
			storyManager.story.setStationScene(starmapManager.shipPos);
			return;
		}

		currentSeed = seed;
		if (storyManager.story.isStaticPlanet(seed)) {
			saveCurrent(storyManager.story.getPlanetName(seed), storyManager.story.getPlanetTemp(seed), storyManager.story.getPlanetAtmosphere(seed),
				storyManager.story.getPlanetLivability(seed), storyManager.story.getPlanetWindspeed(seed));
		}
		else {
			saveCurrent(names[num], temps[num], densities[num], livabilities[num], windSpeeds[num]);
		}
		scenePropsManager.props.setGenScene(saveManager.GetFloat("currentPlanetTemp"));
		storyManager.story.setPlanetScene(seed);
	}

	void saveCurrent (string planetName, float temp, float density, int livability, float windSpeed) {
		nameGenerator.planetName = planetName;
		saveManager.SetString("currentPlanetName", planetName);
		saveManager.SetFloat("currentPlanetTemp", temp);
		saveManager.SetFloat("currentPlanetDensity", density);
		saveManager.SetInt("currentPlanetLivability", livability);
		saveManager.SetFloat("currentPlanetWindspeed", windSpeed);
		saveManager.SetInt("currentPlanetSeed", currentSeed);
	}

	public int getCurrentSeed () {
		return currentSeed;
	}

	/// <summary>
	/// Flying into the sun ends the flight and puts the ship back at the dashboard.
	/// </summary>
	public void hitSun () {
		starmapManager.manager.doDashboardView();
	}

	public void clearAllPlanetUI () {
		for (int i = 0; i < planetLabels.Length; i++) {
			planetLabels[i].enabled = false;
		}
	}

	public void clearPlanets () {
		for (int i = 0; i < planets.Length; i++) {
			planets[i].transform.parent.gameObject.SetActive(false);
		}
		clearAllPlanetUI();
	}
}
