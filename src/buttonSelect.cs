/*
 * Selects this object's UI Button when enabled, either at once or after selectDelay; with
 * checkStarmapController set, selection is skipped while a starmapController reports no controller
 * in use.
 */
using UnityEngine;
using System.Collections;

public class buttonSelect : MonoBehaviour {

    public float selectDelay;

    public bool checkStarmapController = false;

    UnityEngine.UI.Button button;

    public bool selectOnEnable = true;

    void OnEnable()
    {
        if (selectOnEnable)
        {
            if (!button)
            {
                getButtonComponent();
            }

            selectButton();
        }
    }
    // Use this for initialization
    void Start () {

        getButtonComponent();

    }

    void getButtonComponent()
    {
        button = GetComponent<UnityEngine.UI.Button>();

        // Without a Button, the component disables itself.
        if (!button)
        {
            enabled = false;
        }
    }

    public void selectButton()
    {

        // If no starmapController exists, the check is skipped and the button is selected.
        if (checkStarmapController)
        {
            if (starmapController.controller)
            {
                if (!starmapController.controller.usingController)
                {
                    return;
                }
            }
        }

        if (selectDelay == 0f)
        {
            button.Select();
        }
        else
        {
            StartCoroutine(delaySelect());
        }

    }

    IEnumerator delaySelect()
    {
        yield return new WaitForSeconds(selectDelay);

        // The current selection is cleared before the button is selected.
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

        button.Select();
    }
}
