using UnityEngine;

//this just sets the color of the item - used on clouds, etc
public class atmosphereColor : MonoBehaviour {

	//if false nothing will happen
	public bool refresh = false;
	private Color fog;

	// Use this for initialization
	void Start () {
		updateColor();
	}

	void Update() {
		if(refresh) {
			//if it needs to check each frame.. if( color of fog is different )
			if(fog.r != colorManager.fogColor.r || fog.g != colorManager.fogColor.g || fog.b != colorManager.fogColor.b) {
				updateColor();
			}
		}
	}

	void updateColor() {
		fog = colorManager.fogColor;

		//set alpha color based on brightness
		float brightness = (fog.r + fog.g + fog.b);

		// Brighter fog gives lower alpha, e.g. white (sum 3) gives 0, raised to 0.25 by the clamp.
		brightness = (3f - brightness)/6f;

		//set alpha nerfs - make sure clouds are always visible
		brightness = Mathf.Clamp(brightness, .25f, 1f);

		//set alpha
		fog = new Color(fog.r, fog.g, fog.b, brightness);

		// Accessing material creates a per-object copy, so each cloud is tinted separately.
		GetComponent<Renderer>().material.SetColor("_TintColor", fog);
		
		Debug.Log("FOG COLOR: " + fog.r + " " + fog.g + " " + fog.b + "OBJECT NAME: " + gameObject.name);
	}
}
