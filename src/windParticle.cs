using UnityEngine;

/// <summary>
/// Sets wind particle speed, rate and tint from the atmosphere settings. The colour factor scales
/// all four channels, alpha included.
/// </summary>
public class windParticle : MonoBehaviour
{
    public ParticleSystem system;

    public Transform particlePos;

    // called when enabled
    void OnEnable()
    {
        // set wind speed
        system.startSpeed = atmosphereManager.windSpeed / 10;

        // change emission and edit for wind speed
        float wind = atmosphereManager.windSpeed * 10;
        // windSpeed 20 gives start speed 2 and 200 particles per second. MinMaxCurve is a struct
        // copy, so it must be assigned back through the emission module.
        ParticleSystem.MinMaxCurve rate = system.emission.rate;
        rate.mode = ParticleSystemCurveMode.Constant;
        rate.constantMin = wind;
        rate.constantMax = wind;
        var emission = system.emission;
        emission.rate = rate;

        // set and change color based on foliage and atmosphere opacity
        system.startColor = colorManager.foliageColor * (atmosphereManager.atmosphereDensity / 100);
    }

    // called whenever a level is loaded
    void OnLevelWasLoaded(int level)
    {
        // set wind speed
        system.startSpeed = atmosphereManager.windSpeed / 10;

        // change emission and edit for wind speed
        float wind = atmosphereManager.windSpeed * 10;
        // Same settings again, so an already enabled system follows the new level's atmosphere.
        ParticleSystem.MinMaxCurve rate = system.emission.rate;
        rate.mode = ParticleSystemCurveMode.Constant;
        rate.constantMin = wind;
        rate.constantMax = wind;
        var emission = system.emission;
        emission.rate = rate;

        // set and change color based on foliage and atmosphere opacity
        system.startColor = colorManager.foliageColor * (atmosphereManager.atmosphereDensity / 100);
    }

    // Update is called once per frame
    void Update()
    {
        // Held at identity world rotation every frame, whatever the parent does.
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
