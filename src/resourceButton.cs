using UnityEngine;

/// <summary>
/// Star map button that opens resource details for its id.
/// </summary>
public class resourceButton : MonoBehaviour {

	public int id;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void pressedButton ( ) {
		resourcesPage.resource.showInfo(id, true);
	}
}
