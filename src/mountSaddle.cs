using UnityEngine;

/// <summary>
/// On a mount a merchant rents out: the saddle, hidden until the rent is paid.
/// </summary>
public class mountSaddle : MonoBehaviour {

	public GameObject saddle;

	public GameObject getMountSaddle () {
		return saddle;
	}
}
