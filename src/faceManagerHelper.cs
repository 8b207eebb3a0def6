/*
 * In any scene except the star map, adds a faceManager to this object if it has none, and logs a
 * warning that points to this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class faceManagerHelper : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        if (SceneManager.GetActiveScene().name != "starmap")
        {
            faceManager get = GetComponent<faceManager>();

            if (get == null)
            {
                gameObject.AddComponent<faceManager>();
                Debug.LogWarning("Found a facemaker without a faceManager script! Adding it now!", this);
            }
        }
    }
}
