/*
 * Tracks the player's health, applies damage and passive regeneration, and runs the death
 * sequence. Maximum health is recomputed from the saved bracelet count whenever the component is
 * enabled, healed or hit. gotHit applies damage behind a short cooldown, and reaching zero calls
 * doDeath, which starts the fade coroutine that loads the death scene. Update counts time since
 * the last hit and, after ten seconds, heals in half-point steps. The static invincible flag is
 * shared by all instances; canGetHurt toggles it and forceHit briefly lifts it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class playerHealth : MonoBehaviour
{
    //Sound
    public AudioClip hurtSound;
    public AudioClip deathSound;

    //UI
    private uiManager ui;

    private float hurtCounter;
    private float regenCounter;

    public float health = 10f;
    private bool canHurt = true;
    /// <summary>
    /// Maximum health is 10 plus 15% of 10 per saved bracelet, so two bracelets give 10 + 3 = 13.
    /// </summary>
    private float healthTotal = 10f;

    /// <summary>
    /// Static, so one flag gates damage for every playerHealth instance, and gotHit does nothing
    /// while it is set.
    /// </summary>
    public static bool invincible = false;

    private const float VIBRATION_STRENGTH_HIT = 0.7f, VIBRATION_LENGTH_HIT = 0.3f;

    public bool m_Dying = false;
    private void OnEnable()
    {
        //display proper stats
        healthTotal = 10f + (10f * (saveManager.GetInt("trinketBracelet") * 0.15f));
        // Zero health here means the component is being enabled again after a death, so the dying
        // flag is cleared and health is refilled to the maximum.
        if (health == 0)
        {
            m_Dying = false;
            gotHealth(healthTotal);
        }
        ui = uiManager.manager;
        if (ui)
        {
            ui.GetComponent<uiManager>();
            ui.updateHealth(health);
        }
    }
    private void Update()
    {
        if (!ui)
        {
            ui = uiManager.manager;
            if (ui)
            {
                ui.updateHealth(health);
            }
        }
        // Regeneration waits until ten seconds have passed since the last hit, then adds 0.5
        // health roughly once a second until the maximum is reached.
        if (hurtCounter < 10f)
        {
            hurtCounter += Time.deltaTime;
        }
        else
        {
            if (health < healthTotal)
            {
                regenCounter += Time.deltaTime;
                if (regenCounter > 1f)
                {
                    gotHealth(0.5f);
                    regenCounter = 0f;
                }
            }
        }
    }
    public void gotHealth(float amount)
    {
        health += amount;
        healthTotal = 10f + (10f * (saveManager.GetInt("trinketBracelet") * 0.15f));
        // Clamps to the bracelet-adjusted maximum, so passing healthTotal, as OnEnable does,
        // simply refills.
        if (health > healthTotal)
        {
            health = healthTotal;
        }
        ui.updateHealth(health);
    }
    public void forceHit(float amount)
    {
        // Remembers whether invincibility was on, clears it so gotHit goes through, then restores
        // it.
        bool savePass = false;
        if (invincible)
        {
            savePass = true;
            invincible = false;
        }
        gotHit(amount);
        if (savePass)
        {
            invincible = true;
        }
    }
    public void gotHit(float amount)
    {
        if (playerControls.player)
        {
            playerControls controlRef = playerControls.player.GetComponent<playerControls>();
            // In morphite form hits are ignored entirely, and the regeneration timers are not
            // reset.
            if (controlRef.morphiteForm)
            {
                return;
            }
        }
        if (!invincible)
        {
            // Zeroing both counters restarts the ten-second wait before regeneration.
            hurtCounter = 0f;
            regenCounter = 0f;
            if (health > 0f)
            {
                // canHurt blocks repeat hits until resetHurt sets it back 0.5 seconds later.
                if (canHurt)
                {
                    healthTotal = 10f + (10f * (saveManager.GetInt("trinketBracelet") * 0.15f));

                    // The upgrade cuts each hit by a quarter, so 4 damage becomes 3.
                    if (saveManager.GetInt("damageReduction") > 0)
                    {
                        amount *= 0.75f;
                    }
                    //we can actually get hurt! Let's do a camera shake
                    BroadcastMessage("doCameraShake", 0.25f, SendMessageOptions.DontRequireReceiver);
                    //give us a bit of time before we can get hurt again and become invincible
                    canHurt = false;
                    health -= amount;
                    if (health <= 0f)
                    {
                        GetComponent<AudioSource>().PlayOneShot(deathSound);
                        health = 0;
                        //do a player death/respawn thing.
                        doDeath();
                    }
                    else
                    {
                        GetComponent<AudioSource>().PlayOneShot(hurtSound);
                    }
                    if (!ui)
                    {
                        ui = uiManager.manager;
                    }
                    ui.updateHealth(health);
                    MonoBehaviourSingleton<ControllerVibrationHelper>.Instance.DoVibration(VIBRATION_STRENGTH_HIT, VIBRATION_LENGTH_HIT);
                    StartCoroutine(resetHurt());
                }
            }
        }
    }
    /// <summary>
    /// Detaching from the parent and calling DontDestroyOnLoad keep this object alive through the
    /// scene change that fadeToDeath performs; first, movement, dialogue, carried objects and
    /// scanning are shut down.
    /// </summary>
    void doDeath()
    {
        m_Dying = true;

        // Release death cam
        gameObject.transform.parent = null;
        DontDestroyOnLoad(gameObject);

        playerControls.player.GetComponent<playerControls>().setGravityState(true);
        npcDialogue.dialogue.closeAllDialogue();
        playerControls.player.GetComponent<playerControls>().ForceMorphiteModeOff();
        playerControls.player.GetComponent<playerWeapons>().forceDropCarryingObject();
        GetComponent<playerWeapons>().dropTempWeapon();
        BroadcastMessage("playerCanMove", false, SendMessageOptions.DontRequireReceiver);
        GetComponent<playerScanner>().playerDied();
        StartCoroutine(fadeToDeath());
    }

    IEnumerator fadeToDeath()
    {
        if (faderManager.fader != null)
        {
            faderManager.fader.doFadeOut();
        }
        // The two-second wait lets the fade-out play before the death scene loads.
        yield return new WaitForSeconds(2f);
        playerControls.player.transform.parent = null;
        DontDestroyOnLoad(playerControls.player);
        SceneManager.LoadScene("death");
    }
    public void ExternalResetHurt()
    {
        StartCoroutine(resetHurt());
    }
    IEnumerator resetHurt()
    {
        yield return new WaitForSeconds(0.5f);
        canHurt = true;
    }
    public void canGetHurt(bool state)
    {
        if (state)
        {
            invincible = false;
        }
        else
        {
            invincible = true;
        }
    }
}
