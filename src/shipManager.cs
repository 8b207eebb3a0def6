using UnityEngine;

/// <summary>
/// Singleton holding the ship's fuel, hull and shield values in static fields so every scene reads
/// the same numbers; they are reloaded from the save on enable and on each level load.
/// </summary>
public class shipManager : MonoBehaviourSingleton<shipManager>
{
    public static shipManager manager
    {
        get
        {
            return MonoBehaviourSingleton<shipManager>.Instance;
        }
    }

    public static float hullMax;
    public static float hullHealth = 0;

    public static float fuel;
    public static float fuelMax;
    public static float shieldHealth;
    public static float shieldMax;

    private float lastHealth;
    private float lastFuel;

    public static float fuelCharge;

    void OnEnable()
    {
        updateUpgradeStats();
    }

    void Update()
    {
        // Fuel recharges every frame it is not exactly full; the overshoot past fuelMax is clamped
        // below on the same frame.
        if (fuel != fuelMax) fuel += Time.deltaTime * fuelCharge;

        // Clamping and saving run only when the value changed since the last frame, so the save is
        // written on change rather than every frame.
        if (lastHealth != hullHealth)
        {
            hullHealth = Mathf.Clamp(hullHealth, 0, hullMax);
            lastHealth = hullHealth;

            saveHullHealth();
        }

        if (lastFuel != fuel)
        {
            fuel = Mathf.Clamp(fuel, 0, fuelMax);
            lastFuel = fuel;

            saveFuel();
        }
    }

    public void saveHullHealth()
    {
        saveManager.SetFloat("hullHealth", hullHealth);
    }

    public void saveFuel()
    {
        saveManager.SetFloat("shipFuel", fuel);
    }

    public void saveStats()
    {
        saveHullHealth();
        saveFuel();
    }

    public void updateUpgradeStats()
    {
        fuel = saveManager.GetFloat("shipFuel");
        // Each fuel upgrade adds 25 to a base of 100; with the morphite ship the total doubles,
        // e.g. 2 upgrades give 150, then 300.
        fuelMax = (100) + (saveManager.GetInt("shipMaxFuel") * 25);
        fuelMax *= (1 + (saveManager.GetInt("morphiteShip")));

        // One-time refill when the morphite ship is first owned, so the doubled tank starts full;
        // the checked flag stops it repeating.
        if (saveManager.GetInt("checkedMorphiteShip") == 0 && saveManager.GetInt("morphiteShip") == 1)
        {
            fuel = fuelMax;
            saveManager.SetFloat("shipFuel", fuel);
            saveManager.SetInt("checkedMorphiteShip", 1);
        }

        // A stored fuel of zero counts as unset and refills the tank, so an empty tank cannot
        // persist across a load.
        if (fuel == 0) fuel = fuelMax;

        hullHealth = saveManager.GetFloat("hullHealth");
        // Base hull 10 plus 2 per upgrade level, e.g. level 3 gives 16.
        hullMax = (10) + (saveManager.GetInt("hullMaxHealth") * 2);
        // Zero hull is treated as unset: full on the very first run, otherwise a quarter of max,
        // e.g. 16 gives 4.
        if (hullHealth == 0)
        {
            if (saveManager.GetInt("menuFirstLoaded") == 0)
            {
                hullHealth = hullMax;
            }
            else
            {
                hullHealth = hullMax / 4;
            }
        }

        shieldHealth = saveManager.GetFloat("shieldHealth");
        shieldMax = (10) + (saveManager.GetInt("shieldMaxHealth") * 2);
        if (shieldHealth == 0) shieldHealth = shieldMax;

        // Recharge rate per second: 0.2 base plus 0.4 per upgrade, e.g. level 2 gives 1.0.
        fuelCharge = (0.2f) + (0.4f * saveManager.GetInt("fuelRecharge"));
    }

    void OnLevelWasLoaded(int num)
    {
        updateUpgradeStats();
    }
}
