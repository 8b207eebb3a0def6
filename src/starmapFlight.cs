using UnityEngine;

/// <summary>
/// The ship's flight state in the starmap's flight view; immune is set while it flies.
/// </summary>
public class starmapFlight : MonoBehaviour {

	public bool immune;
}
