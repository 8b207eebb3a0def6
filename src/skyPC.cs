/*
 * Stores a configurable scale vector; its OnEnable handler is empty.
 */
using UnityEngine;

public class skyPC : MonoBehaviour {

	public Vector3 pcScale = new Vector3(210f,210f,210f);

	void OnEnable()
	{

	}
}
