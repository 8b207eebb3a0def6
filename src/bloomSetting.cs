/*
 * Turns the PrismEffects component off when the bloom option is 0 and on for any other value, only
 * when the option changes; starting at -1 makes the first frame apply it.
 */
using UnityEngine;

public class bloomSetting : MonoBehaviour
{

    int curSetting = -1;

    void Update()
    {

        if (curSetting != optionsManager.bloomValue)
        {
            curSetting = optionsManager.bloomValue;
            updateSetting();
        }

    }

    void updateSetting()
    {

        PrismEffects bloom = GetComponent<PrismEffects>();

        if (bloom)
        {
            if (curSetting == 0)
            {
                bloom.enabled = false;
            }
            else
            {
                bloom.enabled = true;
            }
        }

    }
}
