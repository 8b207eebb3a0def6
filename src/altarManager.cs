using UnityEngine;

/// <summary>
/// Has no behaviour; it only sits on an object in the scene.
/// </summary>
public class altarManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
