/*
 * Keeps a static reference to the first instance that starts, and tints the rim and inner shader
 * colors on this object's renderer and on an optional water object.
 */
using UnityEngine;

public class cutscenePlanet : MonoBehaviour {

	public static cutscenePlanet planet;

	public GameObject planet2Water;

	public bool rotatePlanet = true;

	// Use this for initialization
	void Start () {
		// Only the first instance to start is stored; later instances leave the static field as it
		// is.
		if ( ! planet ) {
			planet = this;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void updatePlanetColors ( Color other ) {
		Renderer r = GetComponent<Renderer> ();

		if ( r != null ) {

			r.material.SetColor("_RimColor", other );
			// Dividing a Color by two halves every channel, alpha included, so white (1,1,1,1)
			// gives an inner color of (0.5,0.5,0.5,0.5).
			r.material.SetColor( "_InnerColor", other / 2 );
		}

		if ( planet2Water != null ) {

			Renderer r2 = planet2Water.GetComponent<Renderer> ();	

			if ( r2 != null ) {

				r2.material.SetColor("_RimColor", other );
				r2.material.SetColor( "_InnerColor", other / 2 );
			}

		}

	}

}
