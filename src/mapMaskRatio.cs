/*
 * Sets the map mask's local position from the screen's height-to-width ratio scaled by 1000; the
 * final width-to-height check overrides any earlier match.
 */
using UnityEngine;

public class mapMaskRatio : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // E.g. 1920×1080 gives 562.5, which rounds into the 561–565 band; a ratio outside every
        // band leaves the position unchanged.
        float temp = Mathf.Round(((float)Screen.height / (float)Screen.width) * 1000);
        if (temp >= 561 && temp <= 565)
        {
            transform.localPosition = new Vector3(-2, 4.3f, 7.24f);
        }
        if (temp >= 623 && temp <= 627) // 16x10
        {
            transform.localPosition = new Vector3(-7.51f, 5.06f, 7.24f);
        }
        if (temp >= 748 && temp <= 752)
        {
            transform.localPosition = new Vector3(-16.3f, 6.54f, 7.24f);
        }
        if (isIphoneX())
        {
            transform.localPosition = new Vector3(-13.81f, 2.04f, 7.24f);
        }
    }

    bool isIphoneX()
    {
        var aspect = (float)Screen.width / (float)Screen.height * 9f;
        // Rounded to one decimal, e.g. 2436×1125 gives 19.488, which becomes 19.5.
        aspect = Mathf.Round(aspect * 10) / 10;
        return aspect == 19.5f;
    }
}
