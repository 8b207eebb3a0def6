/*
 * Drives an in-world console screen for leaving a planet. It shows the planet's name, pressure and
 * temperature, then after playerArrived switches to a depart prompt worded for the current
 * controller type. A touch comes from a mouse raycast in Update or from doRaycastEvent within 8
 * units. touchedScreen handles it in two steps: the first touch asks for confirmation, the second
 * calls the podManager take-off. playerHere gates all input and setToConfirm tracks which step is
 * next; playerLeft and doReset clear both.
 */
using UnityEngine;
using System.Collections;

public class screenManager : MonoBehaviour {
	[System.Serializable]
	public class saying {
		public string[] lines;
	}

	public Camera cam;
	public GameObject departText;
	public TextMesh planetName;
	public TextMesh planetPressure;
	public TextMesh planetTemp;
	public TextMesh sayingText;
	public podManager podM;
	public saying[] sayings;

	public GameObject topConsoleButton;
	public GameObject bottomConsoleButton;

	/// <summary>
	/// True only between playerArrived and playerLeft, doReset or a re-enable. While it is false,
	/// Update and doRaycastEvent ignore input.
	/// </summary>
	private bool playerHere = false;
	/// <summary>
	/// OnEnable does not reset this; only playerLeft and doReset do.
	/// </summary>
	private bool setToConfirm = false;

	void OnEnable () {
		if (topConsoleButton != null) {
			topConsoleButton.SetActive(false);
		}
		if (bottomConsoleButton != null) {
			bottomConsoleButton.SetActive(false);
		}

		playerHere = false;
		departText.SetActive(false);
		planetName.gameObject.SetActive(true);
		planetPressure.gameObject.SetActive(true);
		planetTemp.gameObject.SetActive(true);
		sayingText.text = string.Empty;

		// For half a second after enabling, the labels keep their previous text, then read the
		// static planet name and atmosphere values. ToString("0") rounds to a whole number, so
		// 87.6 shows as 88.
		StartCoroutine(delayPlanetInfo());
	}

	IEnumerator delayPlanetInfo () {
		yield return new WaitForSeconds(0.5f);

		planetName.text = nameGenerator.planetName;
		planetPressure.text = "Pressure: " + atmosphereManager.atmosphereDensity.ToString("0") + "%";
		planetTemp.text = "Temp: " + atmosphereManager.planetTemperature.ToString("0") + " Degrees";
	}

	void Update () {
		if (playerHere) {
			if (Input.GetMouseButtonDown(0)) {

				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// The ray reaches 100 units. Only a hit on this object's own collider counts, so
				// any other collider in front blocks the touch.
				if (Physics.Raycast(ray.origin, ray.direction, out hit, 100.0f)) {
					Debug.Log (hit.transform.gameObject.name, hit.collider);
					if (hit.collider == gameObject.GetComponent<Collider>()) {
						touchedScreen();
					}
				}
			}
		}
	}

	public void touchedScreen () {
		// setToConfirm stays true after take-off, so each later touch while playerHere is set
		// takes the take-off branch again.
		if (!setToConfirm) {
			playerConfirm();
		}
		else {
			podM.doTakeOff();
			playerTookOff();
		}
	}

	public void playerArrived () {
		playerHere = true;
		departText.SetActive(true);
		planetName.gameObject.SetActive(false);
		planetPressure.gameObject.SetActive(false);
		planetTemp.gameObject.SetActive(false);

		// These are three separate checks, so for any other controller type the depart text keeps
		// its previous string.
		if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.mouse) {
			departText.GetComponent<TextMesh>().text = "Tap here to depart\nfrom " + nameGenerator.planetName + ".";
		}
		if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard) {
			departText.GetComponent<TextMesh>().text = "Press E here to depart\nfrom " + nameGenerator.planetName + ".";
		}
		if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller) {
			// With a controller, the top console button object is shown for the depart prompt;
			// playerConfirm swaps it for the bottom one.
			departText.GetComponent<TextMesh>().text = "Press       to depart\nfrom " + nameGenerator.planetName + ".";
			if (topConsoleButton != null) {
				topConsoleButton.SetActive(true);
			}
			if (bottomConsoleButton != null) {
				bottomConsoleButton.SetActive(false);
			}
		}

		sayingText.text = string.Empty;
	}

	public void playerConfirm () {
		setToConfirm = true;

		if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.mouse) {
			departText.GetComponent<TextMesh>().text = "Are you sure?\nTap again to take off.";
		}
		if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard) {
			departText.GetComponent<TextMesh>().text = "Are you sure?\nPress E again to take off.";
		}
		if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller) {
			departText.GetComponent<TextMesh>().text = "Are you sure?\nPress       again to take off.";
			if (topConsoleButton != null) {
				topConsoleButton.SetActive(false);
			}
			if (bottomConsoleButton != null) {
				bottomConsoleButton.SetActive(true);
			}
		}
	}

	void playerTookOff () {
		departText.GetComponent<TextMesh>().text = "Take off initiated.";
		if (topConsoleButton != null) {
			topConsoleButton.SetActive(false);
		}
		if (bottomConsoleButton != null) {
			bottomConsoleButton.SetActive(false);
		}
	}

	public void playerLeft () {
		playerHere = false;
		setToConfirm = false;
		departText.SetActive(false);
		planetName.gameObject.SetActive(false);
		planetPressure.gameObject.SetActive(false);
		planetTemp.gameObject.SetActive(false);
		sayingText.text = string.Empty;
		if (topConsoleButton != null) {
			topConsoleButton.SetActive(false);
		}
		if (bottomConsoleButton != null) {
			bottomConsoleButton.SetActive(false);
		}
	}

	public void doReset () {
		playerHere = false;
		setToConfirm = false;
		departText.SetActive(false);
		// Unlike OnEnable, the planet info is shown at once, with no half-second delay.
		planetName.gameObject.SetActive(true);
		planetPressure.gameObject.SetActive(true);
		planetTemp.gameObject.SetActive(true);

		planetName.text = nameGenerator.planetName;
		planetPressure.text = "Pressure: " + atmosphereManager.atmosphereDensity.ToString("0") + "%";
		planetTemp.text = "Temp: " + atmosphereManager.planetTemperature.ToString("0") + " Degrees";

		if (topConsoleButton != null) {
			topConsoleButton.SetActive(false);
		}
		if (bottomConsoleButton != null) {
			bottomConsoleButton.SetActive(false);
		}
	}

	public void showSaying () {
		// The int overload excludes the upper bound, so the index runs from 0 to Length-1. With no
		// sayings it returns 0 and sayings[0] throws.
		int curSaying = Random.Range(0, sayings.Length);
		planetName.text = string.Empty;
		planetPressure.text = string.Empty;
		planetTemp.text = string.Empty;
		sayingText.text = string.Empty;

		for (int i = 0; i < sayings[curSaying].lines.Length; i++) {
			// Lines are joined with a newline between them but none after the last, so ["A","B"]
			// becomes "A\nB".
			if (i < sayings[curSaying].lines.Length - 1) {
				sayingText.text += sayings[curSaying].lines[i] + "\n";
			}
			else {
				sayingText.text += sayings[curSaying].lines[i];
			}
		}
	}

	public void doRaycastEvent (float dist) {
		if (playerHere) {
			// The distance must be strictly below 8 units.
			if (dist < 8f) {
				touchedScreen();
			}
		}
	}
}
