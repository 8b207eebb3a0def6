/*
 * Singleton that holds a set of camera objects. All of them are turned off in Start and then
 * turned on or off together by enableFaces and disableFaces.
 */
using UnityEngine;

public class faceManager : MonoBehaviourSingleton<faceManager>
{
    public static faceManager faces
    {
        get
        {
            return ((faceManager)MonoBehaviourSingleton<faceManager>.Instance);
        }
    }

    public GameObject[] cameras;

    // Use this for initialization
    void Start()
    {
        // When no cameras are assigned in the Inspector, it collects the GameObject of every
        // camera that GetComponentsInChildren finds on this object and its children.
        if (cameras == null || cameras.Length == 0)
        {
            Camera[] getCams = gameObject.GetComponentsInChildren<Camera>();
            cameras = new GameObject[getCams.Length];

            for (int i = 0; i < getCams.Length; i++)
            {
                cameras[i] = getCams[i].gameObject;
            }
        }

        // Turns every camera off at start, so faces show only after enableFaces is called.
        if (cameras != null && cameras.Length > 0)
        {
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].SetActive(false);
            }
        }
    }

    public void enableFaces()
    {
        if (cameras != null && cameras.Length > 0)
        {
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].SetActive(true);
            }
        }
    }

    public void disableFaces()
    {
        if (cameras != null && cameras.Length > 0)
        {
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].SetActive(false);
            }
        }
    }
}
