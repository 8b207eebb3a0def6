/*
 * Shows a two-line notification. The text and an underline fade in while the line grows toward 325
 * units wide, stay for a set time, then fade out. Start publishes the static notify instance.
 * Update shows a test notification when N is pressed, and hides the current notification at once
 * if the time scale drops below 0.1 while one is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class fadingNotification : MonoBehaviour
{
    public static fadingNotification notify;

    public Text topText;
    public Text bottomText;

    public RectTransform line;
    public Image lineColor;

    /// <summary>
    /// Holds the most recently started notification so Update can stop it. A new call replaces this
    /// reference, but an earlier notification keeps running.
    /// </summary>
    private IEnumerator enumerator;

    private bool active;

    // Use this for initialization
    void Start ()
    {
        notify = this;

        line.sizeDelta = new Vector2(0, 1.5f);

        topText.color = new Vector4(topText.color.r, topText.color.g, topText.color.b, 0); ;
        bottomText.color = topText.color;
    }

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            showNotification("Weapon Acquired", "Shiny Weapon", 2, 1, null);
        }

        if (active && Time.timeScale < 0.1f)
        {
            StopCoroutine(enumerator);
            forceDeactivate();
        }
    }

    public void showNotification (string topLine, string bottomLine, float timeOnScreen, float fadeSpeed, AudioClip sound)
    {
        active = true;
        enumerator = doNotification(topLine, bottomLine, timeOnScreen, fadeSpeed, sound);
        StartCoroutine(enumerator);
    }

    IEnumerator doNotification (string tl, string bl, float t, float f, AudioClip s)
    {
        if (s)
        {
            GetComponent<AudioSource>().PlayOneShot(s);
        }

        line.sizeDelta = new Vector2(0, 2f);
        lineColor.color = Color.clear;

        topText.text = tl;
        bottomText.text = bl;

        float alpha = 0;

        while (alpha <= 1)
        {
            // Alpha rises by unscaled time divided by f, so with f = 1 the fade takes about a
            // second and with f = 0.5 about half a second. The line width eases toward 325 using
            // scaled time.
            alpha = alpha + Time.unscaledDeltaTime / f;
            
            line.sizeDelta = new Vector2(Mathf.Lerp(line.sizeDelta.x, 325, Time.deltaTime * 3.5f), 1.5f);

            topText.color = new Vector4(topText.color.r, topText.color.g, topText.color.b, alpha);
            bottomText.color = topText.color;
            lineColor.color = topText.color;
            
            yield return new WaitForEndOfFrame();
        }

        // The hold uses scaled time, so a slowed time scale makes the notification stay on screen
        // longer.
        yield return new WaitForSeconds(t);

        alpha = 1;

        while (alpha >= 0)
        {
            alpha = alpha - Time.unscaledDeltaTime / f;

            topText.color = new Vector4(topText.color.r, topText.color.g, topText.color.b, alpha);

            bottomText.color = topText.color;
            lineColor.color = topText.color;

            yield return new WaitForEndOfFrame();
        }

        // Collapses the line back to zero width so the next notification can grow it again.
        line.sizeDelta = new Vector2(0, 2f);

        active = false;
    }

    /// <summary>
    /// Hides the notification at once by setting all alphas to 0. The line width is left as it was.
    /// </summary>
    void forceDeactivate ()
    {
        active = false;

        topText.color = new Vector4(topText.color.r, topText.color.g, topText.color.b, 0);

        bottomText.color = topText.color;
        lineColor.color = topText.color;
    }
}
