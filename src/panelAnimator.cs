/*
 * Slides a UI panel in real time from x −120 to x 189 on its current row, each time it is enabled
 * or animatePanel is called; resetPanel snaps it back and halts it.
 */
using UnityEngine;

public class panelAnimator : MonoBehaviour {

	float goTime;
	Vector3 start;
	Vector3 end;
	RectTransform rect;
    bool used;
    bool canAnimate = true;

	// Use this for initialization
	void Start ( ) {
		rect = GetComponent<RectTransform> ( );
		start = new Vector3 ( -120f, rect.localPosition.y, rect.localPosition.z );
		end = new Vector3 ( 189f, rect.localPosition.y, rect.localPosition.z );
		goTime = 0f;
        used = true;
	}

    private void OnEnable()
    {
        rect = GetComponent<RectTransform>();
        start = new Vector3(-120f, rect.localPosition.y, rect.localPosition.z);
        end = new Vector3(189f, rect.localPosition.y, rect.localPosition.z);
        goTime = 0f;
    }

    private void OnDisable()
    {
        // used is set only in Start, so this reset runs only after Start has happened.
        if (used)
        {
            start = new Vector3(-120f, rect.localPosition.y, rect.localPosition.z);
            end = new Vector3(189f, rect.localPosition.y, rect.localPosition.z);
            goTime = 0f;
            rect.localPosition = start;
        }
    }

    // Update is called once per frame
    void Update ( ) {
        if (canAnimate)
        {
            rect.localPosition = Vector3.Lerp(start, end, goTime);
            // goTime rises three per unscaled second, so the slide takes a third of a second. Lerp
            // clamps values above 1, which holds the panel at the end.
            goTime += Time.unscaledDeltaTime * 3f;
        }
	}

    public void animatePanel()
    {
        goTime = 0f;
        canAnimate = true;
    }

    public void resetPanel()
    {
        rect.localPosition = start;
        canAnimate = false;
    }
}
