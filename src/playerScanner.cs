/*
 * Runs the player's scan ability: a scan is started, a target reported through targetScanAcquired
 * is analysed over time, and the result is shown as text with a sound. startScan arms the scan and
 * shows the scan object. Once a target is set, Update fills progress until it reaches 1 and calls
 * completedScan, which reads the result from the target's scannableObject and then calls stopScan
 * to reset state. Update also drives every fade: the scan material tint, four progress bar
 * segments, the bar width and the message alpha. The static usingScan flag marks an active scan
 * for all instances.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class playerScanner : MonoBehaviour
{
    public GameObject scanObj;
    scanChecker scanCheck;
    public Renderer scanMat;
    public AudioClip scanSound;
    public AudioClip scanComplete;
    public AudioClip rareComplete;
    public AudioClip ownedScan;

    //UI
    public Text scanText;
    public Image textBar;
    public Image progBar1;
    public Image progBar2;
    public Image progBar3;
    public Image progBar4;
    public Text tipText;
    public SpriteRenderer lockSprite;
    
    [System.Serializable]
    public class scannerSprite
    {
        public string name;
        public Sprite sprite;
    }
    public scannerSprite[] sprites;

    float goTime;
    float targetAlpha;

    public static bool usingScan = false;
    float speed = 4f;
    GameObject scanTarget;
    float progress;
    float notifyAlpha;
    bool completeScan;

    private bool showLock = false;
    private float lockCounter = 0f;
    private void OnEnable()
    {
        setUIState(true);
    }
    private void OnDisable()
    {
        // Exceptions from stopping the scan or hiding the UI are logged as warnings instead of
        // propagating out of OnDisable.
        try
        {
            stopScan();
            setUIState(false);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Exception onDisable for " + "playerScanner" + " [" + e + "].");
        }
    }
    void setUIState(bool state)
    {
        scanText.enabled = state;
        textBar.enabled = state;
        progBar1.enabled = state;
        progBar2.enabled = state;
        progBar3.enabled = state;
        progBar4.enabled = state;
        tipText.enabled = state;
    }
    private void Start()
    {
        textBar.color = new Vector4(0.0862f, 0.89f, 0.69f, 1f);
        scanCheck = GetComponentInChildren<scanChecker>();
    }
    private void Update()
    {
        if (!completeScan)
        {
            if (scanTarget)
            {
                // With the default speed of 4, progress grows by 1.2 / 4 = 0.3 per second, so a
                // scan takes about 3.3 seconds; without a target it drains at 2 per second.
                progress += (Time.deltaTime / speed) * 1.2f;
            }
            else
            {
                progress -= Time.deltaTime * 2f;
            }

            // completeScan is set before completedScan so this block is skipped meanwhile;
            // completedScan clears the flag and resets progress to 0 before returning.
            if (progress >= 1f)
            {
                completeScan = true;
                //finish the scan, unfreeze.
                completedScan();
            }
            progress = Mathf.Clamp(progress, 0f, 1f);

            //-=FADE STUFF=-//
            goTime += Time.deltaTime * 2f;

            // goTime rises by 2 per second and serves as the lerp factor, so the tint reaches
            // targetAlpha within about half a second after startScan or stopScan zero it.
            Color temp = scanMat.material.GetColor("_TintColor");
            scanMat.material.SetColor("_TintColor", Vector4.Lerp(scanMat.material.GetColor("_TintColor"), new Vector4(temp.r, temp.g, temp.b, targetAlpha), goTime));

            temp = scanText.color;

            // Each bar covers one quarter of progress, because Vector4.Lerp clamps its factor. At
            // progress 0.6, bars one and two are opaque, bar three is at 0.4 alpha and bar four is
            // hidden.
            progBar1.color = Vector4.Lerp(new Vector4(1f, 1f, 1f, 0f), Vector4.one, progress * 4f);
            progBar2.color = Vector4.Lerp(new Vector4(1f, 1f, 1f, 0f), Vector4.one, (progress * 4f) - 1f);
            progBar3.color = Vector4.Lerp(new Vector4(1f, 1f, 1f, 0f), Vector4.one, (progress * 4f) - 2f);
            progBar4.color = Vector4.Lerp(new Vector4(1f, 1f, 1f, 0f), Vector4.one, (progress * 4f) - 3f);
        }

        textBar.rectTransform.localScale = Vector2.Lerp(textBar.rectTransform.localScale, new Vector2(progress, 1f), Time.deltaTime * 12f);

        // While a scan is running, losing the target fades out the analyzing message, but other
        // messages stay shown.
        if (usingScan)
        {
            if (scanText.text == "ANALYZING SUBJECT...")
            {
                if (!scanTarget)
                {
                    textFadeIn = false;
                }
            }
        }
        if (textFadeIn)
        {
            notifyAlpha += Time.deltaTime * 3f;
        }
        else
        {
            notifyAlpha -= Time.deltaTime * 3f;
        }
        // The lower bound of -0.5 adds a delay: fading in from there takes about 0.17 seconds
        // before the text becomes visible.
        notifyAlpha = Mathf.Clamp(notifyAlpha, -0.5f, 1f);
        scanText.color = new Vector4(1f, 1f, 1f, notifyAlpha);
    }
    public void startScan()
    {
        // stopScan first resets state, including completeScan and, when a scanChecker exists,
        // usingScan, so the guard below passes only in that case.
        stopScan();
        if (!usingScan && !completeScan)
        {
            if (stopEnum != null)
            {
                StopCoroutine(stopEnum);
            }
            GetComponent<playerControls>().setScanState(true);
            // Each scannerSpeed upgrade shortens the scan. With 2 upgrades speed is 4 - 1.2 = 2.8,
            // about 2.3 seconds of steady target contact.
            speed = 4f - (saveManager.GetInt("scannerSpeed") * 0.6f);
            tipText.enabled = false;
            progress = 0f;
            usingScan = true;
            Color temp = scanMat.material.GetColor("_TintColor");
            scanMat.material.SetColor("_TintColor", new Vector4(temp.r, temp.g, temp.b, 0f));

            temp = scanText.color;
            scanText.color = new Vector4(temp.r, temp.g, temp.b, 1f);

            scanObj.SetActive(true);

            targetAlpha = 0.5f;
            goTime = 0f;
        }
    }
    public void stopScan()
    {   
        // Only the analyzing message is faded here; a result message written by completedScan
        // stays visible until delayTurnOffText runs.
        if (scanText.text == "ANALYZING SUBJECT...")
        {
            textFadeIn = false;
        }
        completeScan = false;
        scanTarget = null;
        turnOffCheck();
        GetComponent<playerControls>().setScanState(false);
        tipText.enabled = true;
        targetAlpha = 0f;
        goTime = 0f;
        scanObj.SetActive(false);
        if (scanCheck)
        {
            scanCheck.forceStopScan();
            usingScan = false;
            // Coroutines cannot run on an inactive object, so the text is cleared at once instead
            // of after the delay.
            if (!gameObject.active)
            {
                turnOffText();
            }
            else
            {
                StartCoroutine(delayTurnOffText());
            }
        }
    }
    public void turnOffText()
    {
        // Skipped while a new scan is active, so a delayed call cannot clear that scan's text.
        if (!usingScan)
        {
            textFadeIn = false;
            progress = 0;
        }
    }
    IEnumerator delayTurnOffText()
    {
        yield return new WaitForSeconds(1.5f);
        turnOffText();
    }
    public void playerDied()
    {
        if (usingScan)
        {
            stopScan();
        }
    }

    public void doCompleteStop()
    {
        progress = 0.95f;
    }

    void completedScan()
    {
        GetComponent<autoTargeting>().setTarget(null);
        turnOffCheck();
        tipText.enabled = true;
        usingScan = true;
        string notify = "NO USEFUL DATA.";
        bool rareScan = false;
        if (scanTarget)
        {
            //save scan info!
            notify = scanTarget.GetComponent<scannableObject>().finishScan();
            rareScan = scanTarget.GetComponent<scannableObject>().rare;
        }
        // An empty result from finishScan means the scan was new, and it is reported as stored or
        // as a rare scan.
        if (notify == string.Empty)
        {
            if (rareScan == false)
            {
                notify = scanTarget.GetComponent<scannableObject>().getScanName().ToUpper() + " STORED.";
            }
            else
            {
                notify = "RARE " + scanTarget.GetComponent<scannableObject>().getScanName().ToUpper() + " SCAN!";
            }
        }
            if (rareScan == false)
        {
            // The ALREADY OWN SCAN. result is rewritten to name the object and gets its own sound.
            if (notify != "ALREADY OWN SCAN.")
            {
                GetComponent<AudioSource>().PlayOneShot(scanComplete);
            }
            else
            {
                notify = "ALREADY OWN " + scanTarget.GetComponent<scannableObject>().getScanName().ToUpper() + ".";

                GetComponent<AudioSource>().PlayOneShot(ownedScan);
            }
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot(rareComplete);

        }
        scanText.text = notify;
        stopScan();
        usingScan = false;
        completeScan = false;
        scanTarget = null;
        progress = 0f;
        //Disable scanner.
        usingScan = false;
    }
    bool textFadeIn = false;
    public void targetScanAcquired(GameObject other)
    {
        // Only the first target during an active scan is kept; later reports are ignored until the
        // target is lost or the scan stops.
        if (usingScan)
        {
            if (!scanTarget)
            {
                scanTarget = other;
                Debug.Log("got a scan target: " + other.name, other);
                scanText.text = "ANALYZING SUBJECT...";
                textFadeIn = true;
            }
        }
    }
    public void targetScanLost()
    {
        //stop this scan, stuff.
        scanTarget = null;
    }
    IEnumerator disableScanObj()
    {
        yield return new WaitForSeconds(0.5f);
        scanObj.SetActive(false);
    }
    public void turnOnCheck(string id)
    {
        //check what ID we try to find, look it up, if we have it, display it, otherwise, leave the default.
        lockSprite.sprite = sprites[0].sprite; //default sprite
        // Names are compared with the lowercased id. sprites[0] is the fallback, and when several
        // names match, the last one wins.
        for (int i = 0; i < sprites.Length; i++)
        {
            if (id.ToLower() == sprites[i].name)
            {
                lockSprite.sprite = sprites[i].sprite;
            }
        }
        lockSprite.enabled = true;
    }
    public void turnOffCheck()
    {
        lockSprite.enabled = false;
    }
    IEnumerator stopEnum;
    public bool isScanning()
    {
        return usingScan;
    }
}
