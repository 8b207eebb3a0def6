using UnityEngine;

/// <summary>
/// Draws the fuel and hull bars by scaling each rect's X to the current/max ratio.
/// </summary>
public class shipStats : MonoBehaviour {

    public RectTransform hullBar;
    public RectTransform fuelBar;

	void Start () {
	
	}

	void Update () {

        // Eased toward the target ratio each frame, so bars slide rather than jump; either bar may
        // be left unassigned.
        if (fuelBar)
        fuelBar.localScale = Vector3.Lerp(fuelBar.localScale, new Vector3(shipManager.fuel / shipManager.fuelMax, 1, 1), Time.deltaTime * 4);

        if (hullBar)
        hullBar.localScale = Vector3.Lerp(hullBar.localScale, new Vector3(shipManager.hullHealth / shipManager.hullMax, 1, 1), Time.deltaTime * 4);

	}
}
