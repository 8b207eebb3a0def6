using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Solar-system map: builds rings with planets and one station, colours the selection and story
/// target, shows landing conditions, and starts travel.
/// </summary>
public class solarsystemManager : MonoBehaviour {

    public GameObject ring;
    public GameObject sun;

    public Camera cam;

    public Color rimColor;
    public Color innerColor;

    public starmapManager starM;
    public nameGenerator nameGen;
    public atmosphereManager atmos;

    public GameObject landGoButton;
    public GameObject okUnlockButton;

    public Text planetNameText;
    public Text tempText;
    public Text atmosphereText;
    public Text seedText;
    public Text conditionText;

    public AudioClip selectClick;

    public RenderTexture catFace;
    public AudioClip unlockSound;

    List<GameObject> rings;
    List<GameObject> planets;
    GameObject station;

    string currentPlanetName;
    int currentPlanetSeed;
    float currentTemp;
    float currentAtmosphere;
    int currentLivability;
    float currentWindspeed;

    bool usingStation;

    string systemName;

    public Color selectRimColor = Color.red;
    public Color selectInnerColor = Color.red;

    float doubleTapCounter = 1;

    public flightPlanetsManager flightPlanet;

    GameObject storyPlanet;

    bool canLand = true;

    bool currentDayTime = true;

    GameObject curSelected;

    Rewired.Player playerC;

    void Start()
    {
       
    }

	void Update () {

        // Unscaled time, so the double-tap window still works while the game is paused or slowed.
        doubleTapCounter += Time.unscaledDeltaTime;

        if (playerC == null)
        {
            playerC = Rewired.ReInput.players.GetPlayer(0);
        }
        else
        {
            // Any stick movement pushes the counter past the 0.2 s window, so moving the selection
            // is not read as a double tap.
            if (playerC.GetAxis("MoveHorizontal") > 0.25f || playerC.GetAxis("MoveHorizontal") < -0.25f ||
                playerC.GetAxis("MoveVertical") > 0.25f || playerC.GetAxis("MoveVertical") < -0.25f)
                doubleTapCounter = 1;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray.origin, ray.direction, out hit, 100))
            {

                // Setting i to the count ends the loop after the first match. The station test
                // does not depend on i; it is only inside the loop to share that exit.
                for (int i = 0; i < planets.Count; i++)
                {
                    if (hit.transform.gameObject == planets[i].gameObject)
                    {
                        selectedPlanet(planets[i].gameObject);
                        i = planets.Count;
                    }

                    if (hit.transform.gameObject == station)
                    {
                        selectedStation(station);
                        i = planets.Count;
                    }
                }

            }
        }
	}

    public void setTravelTo(GameObject other)
    {
    }

    public void deselectedPlanet(GameObject other)
    {
        // The station keeps the green story highlight when deselected if it is the mission target.
        if (other == station)
        {
            if (station == storyPlanet)
            {
                station.GetComponent<Renderer>().material.SetColor("_InnerColor", new Vector4(0, 0, 0, 1));
                station.GetComponent<Renderer>().material.SetColor("_RimColor", new Vector4(0, 1, 0, 1));
            }
            else
            {
                station.GetComponent<Renderer>().material.SetColor("_InnerColor", innerColor);
                station.GetComponent<Renderer>().material.SetColor("_RimColor", rimColor);
            }
            return;
        }
        for (int i = 0; i < planets.Count; i++)
            {
                if (planets[i].gameObject == other)
                {
                    planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_InnerColor", innerColor);
                    planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_RimColor", rimColor);

                    if (storyPlanet)
                    {
                        if (planets[i].gameObject == storyPlanet)
                        {
                            planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_InnerColor", new Vector4(0, 0, 0, 1));
                            planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_RimColor", new Vector4(0, 1, 0, 1));
                        }
                    }
                }
            }
    }

    public void selectedPlanet(GameObject other)
    {
        // A second tap on the same object within 0.2 s lands instead of reselecting.
        if (curSelected == other && doubleTapCounter < 0.2f)
        {
            loadPlanet();
            return;
        }

        curSelected = other;
        doubleTapCounter = 0;

        GetComponent<AudioSource>().PlayOneShot(selectClick);

        // All objects are reset to normal colours, with the story target back in green, before the
        // new selection is highlighted.
        if (station == storyPlanet)
        {
            station.GetComponent<Renderer>().material.SetColor("_InnerColor", new Vector4(0, 0, 0, 1));
            station.GetComponent<Renderer>().material.SetColor("_RimColor", new Vector4(0, 1, 0, 1));
        }
        else
        {
            station.GetComponent<Renderer>().material.SetColor("_InnerColor", innerColor);
            station.GetComponent<Renderer>().material.SetColor("_RimColor", rimColor);
        }

        for (int i = 0; i < planets.Count; i++)
        {
            planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_InnerColor", innerColor);
            planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_RimColor", rimColor);

            if (storyPlanet)
            {
                if (planets[i].gameObject == storyPlanet)
                {
                    planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_InnerColor", new Vector4(0, 0, 0, 1));
                    planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_RimColor", new Vector4(0, 1, 0, 1));
                }
            }
        }

        other.GetComponent<Renderer>().material.SetColor("_InnerColor", selectInnerColor);
        other.GetComponent<Renderer>().material.SetColor("_RimColor", selectRimColor);

        planetManager planM = other.transform.parent.GetComponent<planetManager>();

        currentTemp = planM.getPlanetTemp();
        currentAtmosphere = planM.getPlanetDensity();
        currentPlanetSeed = planM.getPlanetSeed();

        scenePropsManager.props.setGenScene(currentTemp);
        storyManager.story.setPlanetScene(currentPlanetSeed);

        currentPlanetName = planM.getPlanetName();
        nameGenerator.planetName = currentPlanetName;
        currentWindspeed = planM.getPlanetWindspeed();
        currentLivability = planM.getPlanetLivability();

        planetNameText.text = currentPlanetName;

        tempText.color = Color.white;

        // Temperature bands: below -250 needs extreme cold resistance, below -100 cold resistance,
        // -100 to under 400 is always safe, 400 to under 1000 needs heat resistance, 1000 to under
        // 1600 extreme heat. Outside -400 to 1600 no condition text is set.
        if (currentTemp >= -400 && currentTemp < -250) 
        {
            if (saveManager.GetInt("extremeColdResistance") > 0)
            {
                conditionSafe();
            }
            else
            {
                conditionCold();
            }
        }
        if (currentTemp >= -250 && currentTemp < -100) 
        {
            if (saveManager.GetInt("coldResistance") > 0)
            {
                conditionSafe();
            }
            else
            {
                conditionCold();
            }
        }
        if (currentTemp >= -100 && currentTemp < 400) 
        {
            conditionSafe();
        }
        if (currentTemp >= 400 && currentTemp < 1000) 
        {
            if (saveManager.GetInt("heatResistance") > 0)
            {
                conditionSafe();
            }
            else
            {
                conditionHot();
            }
        }
        if (currentTemp >= 1000 && currentTemp < 1600)
        {
            if (saveManager.GetInt("extremeHeatResistance") > 0)
            {
                conditionSafe();
            }
            else
            {
                conditionHot();
            }
        }

        tempText.text = "Temperature: " + currentTemp.ToString("0") + "°";
        atmosphereText.text = "Atmosphere: " + currentAtmosphere.ToString("0") + "%";

        seedText.color = Color.white;
        seedText.text = string.Empty;
        // The mission label wins over the visited label.
        if (other == storyPlanet)
        {
            seedText.color = Color.green;
            seedText.text = "Mission Location";
        }
        else if (propSaveSystem.sys.checkPlanetExists(currentPlanetSeed))
        {
            seedText.text = "Already Visited";
            seedText.color = Color.magenta;
        }

        int seed = planM.getPlanetSeed();

        // A planet tied to a later story step cannot be landed on yet; -1 means it has no story
        // id.
        int id = storyManager.story.getPlanetStoryId(seed);
        if (id > -1)
        {
            if (storyManager.storyId < id)
            {
                canLand = false;
                seedText.color = Color.clear;
                seedText.text = string.Empty;
                storyLockCondition();
            }
            else
            {
                canLand = true;
            }
        }
        else
        {
            canLand = true;
        }

        if (canLand)
        {
            landGoButton.SetActive(true);
        }
        else
        {
            landGoButton.SetActive(false);
        }

        // Marks that the last selection was a planet, so loadPlanet saves planet conditions.
        usingStation = false;
    }

    void conditionSafe()
    {
        conditionText.color = Color.white;
        conditionText.text = "Safe to land";
    }

    void conditionHot()
    {
        conditionText.color = new Vector4(1, 0.25f, 0, 1);
        conditionText.text = "Too hot!";
    }

    void conditionCold()
    {
        conditionText.color = new Vector4(0, 0.5f, 1, 1);
        conditionText.text = "Too cold!";
    }

    void clearCondition()
    {
        conditionText.color = Color.clear;
        conditionText.text = string.Empty;
    }

    void storyLockCondition()
    {
        conditionText.color = Color.white;
        conditionText.text = "No Landing Data";
    }

    public void selectedStation(GameObject other)
    {
        // Stations can always be landed on, overriding a lock left by a previous planet selection.
        canLand = true;

        if (npcDialogue.dialogueActive) return;

        if (curSelected == other && doubleTapCounter < 0.2f)
        {
            loadPlanet();
            return;
        }

        planetManager planM = other.transform.parent.GetComponent<planetManager>();
        currentPlanetSeed = planM.getPlanetSeed();
        // Negated so a station's seed stays apart from its planet's seed.
        currentPlanetSeed = -currentPlanetSeed;

        curSelected = other;
        doubleTapCounter = 0;

        storyManager.story.setStationScene(starmapManager.shipPos);

        GetComponent<AudioSource>().PlayOneShot(selectClick);
        landGoButton.SetActive(true);

        for (int i = 0; i < planets.Count; i++)
        {
            planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_InnerColor", innerColor);
            planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_RimColor", rimColor);

            if (storyPlanet)
            {
                if (planets[i].gameObject == storyPlanet)
                {
                    planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_InnerColor", new Vector4(0, 0, 0, 1));
                    planets[i].gameObject.GetComponent<Renderer>().material.SetColor("_RimColor", new Vector4(0, 1, 0, 1));
                }
            }
        }

        other.GetComponent<Renderer>().material.SetColor("_InnerColor", selectInnerColor);
        other.GetComponent<Renderer>().material.SetColor("_RimColor", selectRimColor);

        if (station == storyPlanet)
        {
            currentPlanetName = systemName + " Station";

            planetNameText.text = currentPlanetName;

            tempText.text = "Mission Location";
            tempText.color = Color.green;
        }
        else
        {
            currentPlanetName = systemName + " Station";

            planetNameText.text = currentPlanetName;

            tempText.text = string.Empty;
        }

        atmosphereText.text = string.Empty;
        seedText.text = string.Empty;
        conditionText.text = string.Empty;

        usingStation = true;
    }

    public void loadPlanet()
    {
        // Checked before the dialogue guard so locked story planets show the unlock prompt with
        // its delayed OK button, even after story step 1.
        if (storyManager.story.isStaticPlanet(currentPlanetSeed) && saveManager.GetInt("aStoryUnlocked") == 0 && storyManager.storyId > 1)
        {
            npcDialogue.dialogue.showClosableDialogue(catFace, "Meow.2", "This planet requires you to unlock the full story to continue.", unlockSound, false);

            StartCoroutine(delayOkButton());
            return;
        }

        if (npcDialogue.dialogueActive) return;
        if (canLand == false) return;

        saveManager.SetString("currentPlanetName", currentPlanetName);

        if (!usingStation)
        {
            saveManager.SetFloat("currentPlanetTemp", currentTemp);
            saveManager.SetFloat("currentPlanetDensity", currentAtmosphere);
            saveManager.SetInt("currentPlanetLivability", currentLivability);
            saveManager.SetFloat("currentPlanetWindspeed", currentWindspeed);
            saveManager.SetInt("currentPlanetSeed", currentPlanetSeed);

            clearPlanetInfo();
            landGoButton.SetActive(false);

            starM.travelToPlanet(currentPlanetSeed, false);
        }
        else
        {
            // Stations get fixed mild conditions rather than generated ones.
            saveManager.SetFloat("currentPlanetTemp", 72);
            saveManager.SetFloat("currentPlanetDensity", 85);
            saveManager.SetInt("currentPlanetLivability", 100);
            saveManager.SetFloat("currentPlanetWindspeed", 0);
            saveManager.SetInt("currentPlanetSeed", currentPlanetSeed);

            clearPlanetInfo();
            landGoButton.SetActive(false);


            starM.travelToStation(false);
        }
    }

    IEnumerator delayOkButton()
    {
        yield return new WaitForSeconds(1);
        okUnlockButton.SetActive(true);
    }

    public void pressedOk()
    {
        okUnlockButton.SetActive(false);
        npcDialogue.dialogue.closeAllDialogue();
        StartCoroutine(delayShop());
    }

    /// <summary>
    /// Short wait so the dialogue finishes closing before the shop opens.
    /// </summary>
    IEnumerator delayShop()
    {
        yield return new WaitForSeconds(0.5f);
        iapShop.shop.openShop();
    }

    public void clearPlanetInfo()
    {
        planetNameText.text = string.Empty;
        tempText.text = string.Empty;
        atmosphereText.text = string.Empty;
        seedText.text = string.Empty;
        conditionText.text = string.Empty;
    }

    public void generatePlanets(string sysName)
    {

        flightPlanet.clearPlanets();

        // Strips the suffix so the station is named like "X Station", not "X System Station".
        sysName = sysName.Replace(" System", string.Empty);
        systemName = sysName;

        // Old rings, and the planets under them, are destroyed before new ones are built.
        if (rings != null)
        {
            for (int i = 0; i < rings.Count; i++)
            {
                if (rings[i].gameObject != null)
                    Destroy(rings[i].gameObject);
            }
        }

        planets = new List<GameObject>();
        rings = new List<GameObject>();

        sun.SetActive(true);

        // 1 to 3 planets; a roll of 1 gets a coin flip to become 2 or 3, so single-planet systems
        // are less common.
        int numPlanets = Random.Range(1, 4);
        if (numPlanets == 1)
        {
            int chance = Random.Range(0, 2);
            if (chance == 0) numPlanets = Random.Range(2, 4);
        }

        // Exactly one ring carries the station.
        int foundStation = Random.Range(0, numPlanets);

        for (int i = 0; i < numPlanets; i++)
        {
            GameObject newRing = Instantiate(ring, transform.position, Quaternion.Euler(240, 0, 0)) as GameObject;
            rings.Add(newRing);
            GameObject newPlan = newRing.GetComponent<planetManager>().returnPlanet();
            if (i == foundStation)
            {
                station = newRing.GetComponent<planetManager>().returnStation();

                bool isStoryStation = storyManager.story.isStoryStation(starmapManager.shipPos);

                if (isStoryStation)
                {
                    storyPlanet = station;
                    station.GetComponent<Renderer>().material.SetColor("_InnerColor", new Vector4(0, 0, 0, 1));
                    station.GetComponent<Renderer>().material.SetColor("_RimColor", new Vector4(0, 1, 0, 1));
                }

                newRing.GetComponent<planetManager>().setAsStation();

            }
            else
            {
                newRing.GetComponent<planetManager>().disableStation();
            }

            // With a controller the first ring is preselected so there is something to move from.
            if (i == 0 && starmapController.controller.usingController)
            {
                newRing.GetComponent<planetManager>().forceSelect();
            }

            planets.Add(newPlan);

            newRing.transform.parent = transform;
            newRing.GetComponent<planetManager>().getManager(this);

            atmos.setupAtmosphere();

            float temp = 0;
            // Ring 0 is hottest, ring 1 temperate, ring 2 coldest, matching their order outward.
            if (i == 0) temp = Random.Range(300f, 1600f);
            if (i == 1) temp = Random.Range(-100f, 400f);
            if (i == 2) temp = Random.Range(-400f, 0f);

            string planetName = nameGen.getPlanetName();

            // The random seed is set first so it can be checked against story planets, whose fixed
            // data then replaces the generated values.
            newRing.GetComponent<planetManager>().setPlanetInfo(planetName, temp, atmosphereManager.atmosphereDensity, atmosphereManager.livability,
                atmosphereManager.windSpeed, Random.Range(0, 1000000000), true, i == 0);

            int seed = newRing.GetComponent<planetManager>().getPlanetSeed();

            bool isStaticPlanet = storyManager.story.isStaticPlanet(seed);
            if (isStaticPlanet)
            {
                string newName = storyManager.story.getPlanetName(seed);
                planetName = newName;

                float newPlanetTemp = storyManager.story.getPlanetTemp(seed);
                float newPlanetAtmos = storyManager.story.getPlanetAtmosphere(seed);
                int newPlanetLiveability = storyManager.story.getPlanetLivability(seed);
                float newPlanetWindspeed = storyManager.story.getPlanetWindspeed(seed);
                newRing.GetComponent<planetManager>().setPlanetInfo(
                    newName,
                    newPlanetTemp,
                    newPlanetAtmos,
                    newPlanetLiveability,
                    newPlanetWindspeed, 
                    seed, 
                    false, i == 0);
            }

            bool isStoryPlanet = storyManager.story.isStoryPlanet(seed);
            if (isStoryPlanet)
            {
                GameObject storyP = newRing.GetComponent<planetManager>().returnPlanet();
                storyPlanet = storyP;
                storyP.GetComponent<Renderer>().material.SetColor("_InnerColor", new Vector4(0, 0, 0, 1));
                storyP.GetComponent<Renderer>().material.SetColor("_RimColor", new Vector4(0, 1, 0, 1));
            }

            // Each ring is 0.15 larger than the one inside it: 0.2, 0.35, 0.5.
            float scale = 0.2f + (i * 0.15f);
            newRing.transform.localScale = new Vector3(scale, scale, scale);

            float rot = Random.Range(-180, 180);
            newRing.transform.localRotation = Quaternion.Euler(270, rot, 0);

            if (i == foundStation)
            {
                // The same angle and data go to the flight view so it matches this map; temp and
                // atmosphere here are the generated values even for story planets.
                flightPlanet.setPlanetRotation(i, rot, true, planetName, temp, 
                    atmosphereManager.atmosphereDensity, atmosphereManager.livability, atmosphereManager.windSpeed, 
                    systemName, seed);
            }
            else
            {
                flightPlanet.setPlanetRotation(i, rot, false, planetName, temp, 
                    atmosphereManager.atmosphereDensity, atmosphereManager.livability, atmosphereManager.windSpeed, 
                    systemName, seed);
            }
        }
    }

    public void doSystemButtonDestroy()
    {
        BroadcastMessage("destroyButtons", SendMessageOptions.DontRequireReceiver);
    }
}
