/*
 * Keeps one instance alive across scene loads. reloadPlanet seeds Unity's random generator with a
 * fresh value, logs it, regenerates the atmosphere, tears down the scene objects and reloads the
 * debug scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class debugGenerate : MonoBehaviour {

	public static debugGenerate gen;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad ( gameObject );

		if ( ! gen ) {
			gen = this;
		}else{
			// Any later copy destroys itself, so only the first instance survives scene loads.
			Destroy ( gameObject );
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void reloadPlanet () {

		if ( atmosphereManager.atmosphere ) {

			int randSeed = UnityEngine.Random.Range ( 0, 1000000000 );

			// With the seed logged, the same generation can be repeated by seeding with that
			// value.
			Debug.Log ( "DEBUG GEN LOADED RANDOM SEED: " + randSeed );

			UnityEngine.Random.InitState ( randSeed );

			atmosphereManager.atmosphere.forceGenerateAtmosphere ();


			sceneObjectsManager.objManager.destroySelf ();

			SceneManager.LoadScene ( "debugGenReload" );
		}

	}
}
