/*
 * On 4:3 screens only, switches the CanvasScaler reference resolution between a close and a far
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ipadStarmapScaler : MonoBehaviour {

    CanvasScaler scaler;

    internal bool usingIpad = false;

	// Use this for initialization
	void Start () {
        scaler = GetComponent<CanvasScaler>();

        // Scaled so 16:9 gives 1 and 1024x768 gives 0.5625×1.333 = 0.75, rounded to two places.
        float aspectRatio = Mathf.Round((9f / 16f) * (Screen.width * 1f / Screen.height * 1f) * 100f) / 100f;

        if (aspectRatio == 3f / 4f)
        {
            usingIpad = true;
        }

        setToClose();
	}
	
    public void setToClose()
    {
        if (usingIpad)
        {
            scaler.referenceResolution = new Vector2(600, 600);
        }
    }

    public void setToFar()
    {
        if (usingIpad)
        {
            scaler.referenceResolution = new Vector2(800, 600);
        }

    }
}
