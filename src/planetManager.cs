/*
 * Holds one planet's stats and places clickable starmap buttons over its planet and station
 * objects when asked. setPlanetInfo stores the stats and can start createPlanetButton, while
 * setAsStation starts createStationButton. Each button is parented to the starmap, positioned at
 * the screen point of its world object and given this manager as its target. Clicks then come back
 * through setPlanetAction, selectedPlanet and deselectedPlanet to the solarsystemManager passed to
 * getManager. Disabling this component destroys both buttons.
 */
using UnityEngine;
using System.Collections;

public class planetManager : MonoBehaviour {

	private string planetName;
	private float planetTemp;
	private float planetDensity;
	private int planetLivability;
	private float planetWindspeed;
	private int planetSeed;
	public GameObject planet;
	public GameObject station;
	public GameObject planetButton;
	GameObject tempPlanetButton;
	GameObject tempStationButton;
	GameObject planetTarget;
	GameObject stationTarget;
	/// <summary>
	/// Set through getManager; the forwarding methods below need it.
	/// </summary>
	solarsystemManager manager;

	void OnDisable ( ) {
		destroyButtons ( );
	}

	public void getManager ( solarsystemManager sys ) {
		manager = sys;
	}

	IEnumerator createPlanetButton ( bool initial ) {
		// Waits a frame before creating the button, and the position is read one more frame after
		// the button joins the starmap.
		yield return new WaitForEndOfFrame ( );
		// Planet and station buttons both come from the same planetButton prefab.
		tempPlanetButton = Instantiate ( planetButton, Vector3.zero, Quaternion.Euler ( 0f, 0f, 0f ) ) as GameObject;
		if( initial ) {
			tempPlanetButton.GetComponent<planetButton>( ).setInitial ( );
		}
		tempPlanetButton.GetComponent < RectTransform > ( ).SetParent ( starmapManager.manager.transform );
		tempPlanetButton.GetComponent < planetButton > ( ).getTargetManager ( this );
		tempPlanetButton.name = planetName + "Button";
		planetTarget = planet;
		yield return new WaitForEndOfFrame ( );
		tempPlanetButton.GetComponent < RectTransform > ( ).position = MonoBehaviourSingleton<cameraManager>.Instance.cam.WorldToScreenPoint ( planetTarget.transform.position );
		// The button shrinks to a quarter while its first child follows this planet's x scale; for
		// example, an x scale of 0.5 gives the child 0.5 × 20 = 10.
		tempPlanetButton.GetComponent< RectTransform > ( ).localScale = Vector3.one/4f;
		tempPlanetButton.gameObject.transform.GetChild ( 0 ).GetComponent< RectTransform > ( ).localScale = ( Vector3.one * this.transform.localScale.x ) * 20f;
		tempPlanetButton.GetComponent < planetButton > ( ).setPlanetTarget ( planet );
	}

	IEnumerator createStationButton ( ) {
		yield return new WaitForEndOfFrame ( );
		tempStationButton = Instantiate ( planetButton, Vector3.zero, Quaternion.Euler ( 0f, 0f, 0f ) ) as GameObject;
		tempStationButton.GetComponent<RectTransform>().SetParent ( starmapManager.manager.transform );
		tempStationButton.GetComponent < planetButton > ( ).getTargetManager ( this );
		tempStationButton.name = "StationButton";
		stationTarget = station;
		yield return new WaitForEndOfFrame ( );
		tempStationButton.GetComponent < RectTransform > ( ).position = MonoBehaviourSingleton<cameraManager>.Instance.cam.WorldToScreenPoint ( stationTarget.transform.position );
		tempStationButton.GetComponent< RectTransform > ( ).localScale = Vector3.one / 4f;
		tempStationButton.gameObject.transform.GetChild ( 0 ).GetComponent< RectTransform > ( ).localScale = ( Vector3.one * this.transform.localScale.x ) * 20f;
		tempStationButton.GetComponent < planetButton > ( ).setPlanetTarget ( station );
	}

	public void destroyButtons ( ) {
		if( tempPlanetButton ) {
			Destroy ( tempPlanetButton );
		}
		if( tempStationButton ) {
			Destroy ( tempStationButton );
		}
	}

	public void setAsStation ( ) {
		if(!tempStationButton) {
			StartCoroutine ( createStationButton ( ) );
		}
	}

	public void forceSelect ( ) {
		StartCoroutine ( delaySelect ( ) );
	}

	IEnumerator delaySelect ( ) {
		yield return new WaitForSeconds ( 0.1f );
		// Expects the planet button to exist, which needs an earlier setPlanetInfo with
		// spawnButton true. The 0.1 s wait gives its creation coroutine time to run.
		tempPlanetButton.GetComponent< UnityEngine.UI.Button > ( ).Select ( );
	}

	public void setPlanetInfo(string name, float temp, float density, int livability, float windspeed, int seed, bool spawnButton, bool initial) {
		this.planetName = name;
		this.planetTemp = temp;
		this.planetDensity = density;
		this.planetLivability = livability;
		this.planetWindspeed = windspeed;
		this.planetSeed = seed;

		// Stats are always stored, but a button is made only when asked and when none exists.
		if( spawnButton ) {
			if( !tempPlanetButton ) {
				StartCoroutine ( createPlanetButton ( initial ) );
			}
		}
	}

	public string getPlanetName () {
		return planetName;
	}

	public float getPlanetTemp () {
		return planetTemp;
	}

	public float getPlanetDensity () {
		return planetDensity;
	}

	public int getPlanetLivability () {
		return planetLivability;
	}

	public float getPlanetWindspeed () {
		return planetWindspeed;
	}

	public int getPlanetSeed () {
		return planetSeed;
	}

	public GameObject returnPlanet ( ) {
		return planet;
	}

	public GameObject returnStation ( ) {
		return station;
	}

	public void disableStation ( ) {
		station.SetActive ( false );
	}

	public void setPlanetAction () {
		if( manager ) {
            Debug.Log("Planet should have loaded!");
			manager.loadPlanet ( );
		}
		else {
			Debug.LogError("No manager available!");
		}
	}

	public void selectedPlanet ( GameObject other ) {
		if( other ) {
			if( manager ) {
				// Routing goes by object name: any name other than planet, in any letter case,
				// counts as the station.
				if( other.name.ToLower() == "planet" ) {
					manager.selectedPlanet ( other );
				}
				else {
					manager.selectedStation ( other );
				}
			}
			else {
				Debug.LogError ( "Can't select with no manager!" );
			}
		}
	}

	public void deselectedPlanet ( GameObject other ) {
		// Expects getManager to have run.
		manager.deselectedPlanet ( other );
	}
}
