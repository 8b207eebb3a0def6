/*
 * Keeps one manager alive across scene loads and uses it to carry two groups of objects between
 * scenes. At start each carried and persistent object is detached to the scene root and told to
 * persist. After that, and after every level load, the active scene's name decides whether the
 * carried group is switched on or off. destroySelf tears the whole set down, including the
 * persistentDataParent instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;



public class sceneObjectsManager : MonoBehaviour
{
    public static sceneObjectsManager objManager = null;

    public static bool m_DidLoadFromGameSceneInEditor = false;

    public string[] inactiveScenes;

    public string[] activeScenes;

    public atmosphereManager atmos;

    public GameObject[] carryObjects;
    public GameObject[] persistentObjects;

    void Awake()
    {
        // The first instance becomes the static objManager and survives loads; any later one is
        // deactivated and destroyed, so its Start and level-load handling don't run.
        if (objManager == null)
        {
            objManager = this;
            DontDestroyOnLoad(gameObject);

        }
        else if (objManager != this)
        {
            Debug.LogError("A SCENEOBJECTSMANAGER OBJECT WAS DESTROYED. THIS MAY CAUSE PROBLEMS");
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    void Start()
    {

        for (int x = 0; x < carryObjects.Length; x++)
        {
            if (carryObjects[x] == null) { continue; }
            // UI objects with a RectTransform are detached through SetParent, and others by
            // clearing parent directly.
            if (carryObjects[x].GetComponent<RectTransform>() != null)
            {
                carryObjects[x].transform.SetParent(null);

            }
            else
            {
                carryObjects[x].transform.parent = null;

            }

            // The object named PlayerUICanvas must carry a uiManager, since setStatic is called on
            // it without a null check.
            if (carryObjects[x].name == "PlayerUICanvas")
            {
                carryObjects[x].GetComponent<uiManager>().setStatic();
            }
            dontDestroy DD = carryObjects[x].GetComponent<dontDestroy>();
            if (DD)
            {
                DD.setDontDestroy();
            }
        }

        for (int x = 0; x < persistentObjects.Length; x++)
        {
            if (persistentObjects[x] == null) { continue; }
            if (persistentObjects[x].GetComponent<RectTransform>() != null)
            {
                persistentObjects[x].transform.SetParent(null);

            }
            else
            {
                persistentObjects[x].transform.parent = null;

            }
            dontDestroy DD = persistentObjects[x].GetComponent<dontDestroy>();
            if (DD)
            {
                DD.setDontDestroy();
            }
        }


        checkSceneState();

    }

    void OnLevelWasLoaded(int level)
    {
        checkSceneState();

    }

    void checkSceneState()
    {
        StartCoroutine(checkForPlanet());
        // inactiveScenes is checked first, so a scene listed in both arrays counts as inactive; a
        // scene in neither leaves the carried objects as they were.
        for (int i = 0; i < inactiveScenes.Length; i++)
        {
            if (SceneManager.GetActiveScene().name == inactiveScenes[i])
            {
                setObjectState(false);
                return;
            }
        }
        for (int x = 0; x < activeScenes.Length; x++)
        {
            if (SceneManager.GetActiveScene().name == activeScenes[x])
            {
                setObjectState(true);
                return;
            }
        }
    }

    IEnumerator checkForPlanet()
    {
        // Waits to the end of the frame, then recolours the cutscene planet, if one exists, with
        // the current fog colour.
        yield return new WaitForEndOfFrame();
        if (cutscenePlanet.planet != null)
        {
            cutscenePlanet.planet.updatePlanetColors(RenderSettings.fogColor);
        }
    }

    void setObjectState(bool state)
    {
        // Only carryObjects are switched; persistentObjects stay in whatever state they have.
        for (int x = 0; x < carryObjects.Length; x++)
        {
            if (carryObjects[x] != null)
            {
                carryObjects[x].SetActive(state);
            }
        }
    }

    /// <summary>
    /// Destroys every carried and persistent object, the persistent data holder and this manager.
    /// </summary>
    public void destroySelf()
    {
        Debug.LogWarning("CARRY OBJECTS ARE BEING DESTROYED");
        for (int x = 0; x < carryObjects.Length; x++)
        {
            if (carryObjects[x] != null)
            {
                Destroy(carryObjects[x]);
            }
        }

        for (int x = 0; x < persistentObjects.Length; x++)
        {
            if (persistentObjects[x] != null)
            {
                Destroy(persistentObjects[x]);
            }
        }
        if (persistentDataParent.Instance != null)
        {
            Destroy(persistentDataParent.Instance.gameObject);
        }
        Destroy(gameObject);
    }
}
