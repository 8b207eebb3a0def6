using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This class is simply an implementation of the children of controller buttons in the btm bar HUD of game.  This is done
// as a tutorial mode progresses a player through the controls the first time they play the game.  This class houses 
// controll functions that allow them to initiate the fade up/down of the specific tutorial button.
public class tutorialControllerButtonHints : MonoBehaviour 
{
    [SerializeField]
    private CanvasGroup m_ShootButtonParent;

    [SerializeField]
    private CanvasGroup m_TargetButtonParent;

    [SerializeField]
    private CanvasGroup m_JumpButtonParent;
    [SerializeField]
    private CanvasGroup m_ChangeWeaponButtonParent;

    /////////////////////////
    /// Shoot Button

    // Simply invokes the fade up/down canvas group for the shoot button parent.
    public void ShowShootButtonTooltip() {
        if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller ||
            controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard) {
            StartCoroutine(FadeCanvasGroup(m_ShootButtonParent, 2f));
        }
    }

    /////////////////////////
    /// Target Button

    // Simply invokes the fade up/down canvas group for the target button parent.
    public void ShowTargetButtonTooltip() {
        if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller ||
            controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard) {
            StartCoroutine(FadeCanvasGroup(m_TargetButtonParent, 2f));
        }
    }

    /////////////////////////
    /// Jump Button

    // Simply invokes the fade up/down canvas group for the jump button parent.
    public void ShowJumpButtonTooltip() {
        if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller ||
            controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard) {
            StartCoroutine(FadeCanvasGroup(m_JumpButtonParent, 2f));
        }
    }
    public void ShowChangeWeaponButtonTooltip() {
        if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller ||
            controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard) {
            // The change weapon hint waits 12 seconds where the others wait 2, so it appears well
            // after them.
            StartCoroutine(FadeCanvasGroup(m_ChangeWeaponButtonParent, 12f));
        }
    }
    // Fade up, then wait and fade back down. 
    IEnumerator FadeCanvasGroup(CanvasGroup a_CanvasGroup, float a_Delay)
    {
        Debug.LogError("Doing Tooltip");
        // Make sure the parnet exists before doing any of this.
        if (a_CanvasGroup != null)
        {
            // Wait
            yield return new WaitForSecondsRealtime(a_Delay);
            // Fade up
            a_CanvasGroup.alpha = 1f;
            // The group must start inactive in the scene, since it is switched on only here.
            a_CanvasGroup.gameObject.SetActive(true);
            // Stay Faded up for some time.
            yield return new WaitForSecondsRealtime(3f);
            // Fade down
            float _TotalFadeTime = 5f;
            float _TimeElapsed = 0f;
            float _PercentComplete = 0f;
            while (_TimeElapsed < _TotalFadeTime)
            {
                _TimeElapsed += Time.unscaledDeltaTime;
                _PercentComplete = _TimeElapsed / _TotalFadeTime;

                // The last step can overshoot 5 seconds and give a small negative alpha, but the
                // group is then deactivated.
                a_CanvasGroup.alpha = 1f - _PercentComplete;

                yield return null;
            }
            a_CanvasGroup.gameObject.SetActive(false);
        }
    }
}
