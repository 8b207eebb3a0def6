/*
 * Shows or hides the map icon sprite from the saved lifeformDetection value, and re-checks
 * whenever chamberUpgrade raises its upgrade event.
 */
using UnityEngine;

public class mapIcon : MonoBehaviour
{
    SpriteRenderer icon;
    float counter;

    // Use this for initialization
    void Start()
    {
        icon = GetComponent<SpriteRenderer>();
        if (icon == null)
        {
            // Without a SpriteRenderer the component removes itself before subscribing, so
            // OnDestroy's unsubscribe has nothing to undo.
            Destroy(this);
            return;
        }
       
        checkIcon();
        chamberUpgrade.Event_LifeformDetectionUpgrade += checkIcon;
    }

    void OnDestroy()
    {
        chamberUpgrade.Event_LifeformDetectionUpgrade -= checkIcon;
    }

    public void checkIcon()
    {
        if (saveManager.GetInt("lifeformDetection") > 0)
        {
            if (icon)
            {
                icon.enabled = true;
            }
        }
        else
        {
            if (icon)
            {
                icon.enabled = false;
            }
        }
    }
}
