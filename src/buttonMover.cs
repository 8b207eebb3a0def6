/*
 * Lets the player drag a UI element and stores its position through saveManager under keys built
 * from targetPref. While the button is held, the element follows the mouse plus offset; on
 * release, the position is saved. load runs once, from Start if forceLoad is set or from Update
 * once optionsManager.options exists. With a matchId, this element and the RectTransform found
 * through staticMatchUI are kept at the same position.
 */
using UnityEngine;

public class buttonMover : MonoBehaviour
{

    public string targetPref = "shootButtonPos";
    public string matchId = string.Empty;

    public RectTransform targetMatch;

    public Vector2 offset = Vector2.zero;

    public bool readOnly = false;

    public bool forceLoad = false;

    bool doingMove = false;

    RectTransform rect;

    float posX;
    float posY;

    float origX;
    float origY;

    /// <summary>
    /// Position at Start, used as the default written to the Orig keys and restored by
    /// resetToDefault.
    /// </summary>
    float resetX;
    float resetY;

    bool loaded = false;

    void Awake()
    {

        if (!rect)
        {
            rect = GetComponent<RectTransform>();
        }

    }

    // Use this for initialization
    void Start()
    {
        if (rect)
        {
            resetX = rect.position.x;
            resetY = rect.position.y;
        }

        if (forceLoad)
        {
            Debug.Log("FORCE LOAD CALLED");

            load();
        }

        if (matchId != string.Empty && staticMatchUI.ui)
        {
            targetMatch = staticMatchUI.ui.getMatchingUI(matchId);
        }
    }
    void OnEnable()
    {

    }

    void Update()
    {

        if (!rect)
        {
            rect = GetComponent<RectTransform>();
        }

        if (!targetMatch)
        {
            if (matchId != string.Empty && staticMatchUI.ui)
            {
                targetMatch = staticMatchUI.ui.getMatchingUI(matchId);
            }
        }

        if (doingMove)
        {
            if (rect)
            {
                rect.position = Input.mousePosition + new Vector3(offset.x, offset.y, 0f);

                if (targetMatch)
                {
                    targetMatch.position = rect.position;
                }

                posX = rect.position.x;
                posY = rect.position.y;
            }
            else
            {
                rect = GetComponent<RectTransform>();
            }
        }

        // Runs every frame, so a matched element follows targetMatch even when it is not being
        // dragged.
        if (matchId != string.Empty)
        {
            if (targetMatch)
            {
                rect.position = targetMatch.position;
            }
        }

        if (!loaded)
        {
            if (optionsManager.options)
            {
                load();
            }
        }

    }

    public void buttonDown()
    {

        doingMove = true;

    }
    public void buttonUp()
    {

        doingMove = false;

        save();

    }

    void load()
    {
        if (!rect)
        {
            rect = GetComponent<RectTransform>();
        }

        posX = saveManager.GetFloat(targetPref + "X");
        posY = saveManager.GetFloat(targetPref + "Y");

        origX = saveManager.GetFloat(targetPref + "OrigX");
        origY = saveManager.GetFloat(targetPref + "OrigY");

        // A saved value of exactly 0 on either axis counts as nothing saved; in that case, unless
        // readOnly is set, the current position is stored as both current and original.
        if (posX != 0f && posY != 0f)
        {

            rect.position = new Vector3(posX, posY, 0f);

            if (targetMatch)
            {
                targetMatch.position = rect.position;
            }

        }
        else
        {
            if (!readOnly)
            {
                posX = rect.position.x;
                posY = rect.position.y;

                saveManager.SetFloat(targetPref + "OrigX", posX);
                saveManager.SetFloat(targetPref + "OrigY", posY);

                origX = posX;
                origY = posY;

                save();
            }
        }

        loaded = true;

    }

    void save()
    {

        saveManager.SetFloat(targetPref + "X", posX);
        saveManager.SetFloat(targetPref + "Y", posY);

        // The Orig keys always receive the Start position, not origX and origY.
        saveManager.SetFloat(targetPref + "OrigX", resetX);
        saveManager.SetFloat(targetPref + "OrigY", resetY);

    }

    /// <summary>
    /// Saves the Start position and loads it back, which moves the element there.
    /// </summary>
    public void resetToDefault()
    {
        posX = resetX;
        posY = resetY;

        origX = resetX;
        origY = resetY;

        save();

        load();
    }

}
