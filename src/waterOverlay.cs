/*
 * On enable, sets the height to 450 scaled by (16/9)·(height/width): 1920x1080 gives 450 and
 * 1920x1200 gives 500.
 */
using UnityEngine;

public class waterOverlay : MonoBehaviour{

	void OnEnable () {

        RectTransform rect = GetComponent<RectTransform>();

        float ratio = 1.7777778f * ((Screen.height * 1f / Screen.width * 1f));

        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 450*ratio);

    }
}
