/*
 * On Start, if the saved current planet name contains "Liqyme", shows the static station and hides
 * the random one; otherwise both keep their scene state.
 */
using UnityEngine;

public class approachStations : MonoBehaviour {
	public GameObject staticStation;
	public GameObject randomStation;

	void Start () {
		string planetName = saveManager.GetString("currentPlanetName");
		if (planetName.Contains("Liqyme")){
			staticStation.SetActive(true);
			randomStation.SetActive(false);
		}
	}
}
