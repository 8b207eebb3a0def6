using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The screen button over a planet or station of the solar-system map. A click selects its target
/// (a second quick one lands, in solarsystemManager); with a controller, moving onto it selects it.
/// </summary>
public class planetButton : MonoBehaviour, ISelectHandler, IDeselectHandler {

	planetManager manager;
	GameObject target;

	void Awake () {
		GetComponent<Button>().onClick.AddListener(clicked);
	}

	/// <summary>
	/// The first planet's button is where controller navigation starts.
	/// </summary>
	public void setInitial () {
		if (EventSystem.current) {
			EventSystem.current.firstSelectedGameObject = gameObject;
		}
	}

	public void getTargetManager (planetManager planM) {
		manager = planM;
	}

	public void setPlanetTarget (GameObject planet) {
		target = planet;
	}

	void clicked () {
		manager.selectedPlanet(target);
	}

	public void OnSelect (BaseEventData eventData) {
		if (usingController()) {
			manager.selectedPlanet(target);
		}
	}

	public void OnDeselect (BaseEventData eventData) {
		if (usingController()) {
			manager.deselectedPlanet(target);
		}
	}

	bool usingController () {
		return starmapController.controller && starmapController.controller.usingController && manager && target;
	}
}
