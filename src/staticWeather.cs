/*
 * A quarter second after the level starts, tells the weather manager what this level uses. With
 * useWeather set, that is either the planet's default weather or the named specificWeather;
 * otherwise weather is turned off. Nothing happens if no weather manager exists at that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class staticWeather : MonoBehaviour
{
    public bool useWeather = true;
    public string specificWeather = string.Empty;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(turnOnWeather());
	}

    IEnumerator turnOnWeather()
    {
        yield return new WaitForSeconds(.25f);

        if ( weatherManager.weatherSys == null )
        {
            yield break;
        }

        if ( useWeather )
        {
            if ( specificWeather == string.Empty )
            {
                // useWeather is always true in this branch.
                weatherManager.weatherSys.staticPlanetWeather(useWeather);
            }
            else
            {
                weatherManager.weatherSys.setSpecificWeather(specificWeather);
            }
        }
        else
        {
            weatherManager.weatherSys.turnOffWeather();
        }
    }
}
