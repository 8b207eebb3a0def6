/*
 * Loads the scene named gen as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadGen : MonoBehaviour
{
	void Start ()
	{
        SceneManager.LoadScene("gen");

	}
	
	void Update ()
	{
			
	}
}
