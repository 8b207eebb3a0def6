/*
 * Charges and fires a beam: startCharge begins only if the saved charge quantity is positive,
 * Update raises beamStrength to 1 over beamSpeed seconds while driving pitch, a blinking qText and
 * the beamSphere size, and endCharge fires only past half strength. A fired beam starts wide and
 * Update narrows it until it is hidden.
 */
using UnityEngine;
using System.Collections;

public class beamWeapon : MonoBehaviour {

    public Transform beamSphere;
    public GameObject beam;
    public AudioClip chargeSound;
    public AudioClip shotSound;

    private float beamStrength;
    private bool charging;
    private bool beamActive;

    private float beamSpeed = 4;

    private AudioSource audioSrc;

    private Animator animator;

    public playerWeapons pWeapons;

    public MeshRenderer qText;
    private float blinkCounter;

    public ParticleSystem beamParticle;

    // Use this for initialization
    void Start () {

        audioSrc = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
		
	}
	
	// Update is called once per frame
	void Update () {

	    if(charging == true)
        {
            if (beamStrength < 1)
            {
                // Takes beamSpeed seconds to full strength; a beamSpeed of zero or less, as with
                // chargeSpeed 7 giving −0.2, jumps straight to 1.
                beamStrength = beamSpeed > 0 ? beamStrength + Time.deltaTime / beamSpeed : 1;
            }
            else
            {
                beamStrength = 1;
            }
            // Charge sound rises from pitch 0.5 to 1.5.
            audioSrc.pitch = 0.5f + beamStrength;

            // Past half charge, qText toggles every 0.1 seconds.
            if(beamStrength >= 0.5f)
            {
                blinkCounter += Time.deltaTime;
                if(blinkCounter > 0.1f)
                {
                    blinkCounter = 0;
                    if (qText.enabled == true)
                    {
                        qText.enabled = false;
                    }
                    else
                    {
                        qText.enabled = true;
                    }
                }
            }
        }



        // Update the beam sphere.

        beamSphere.localScale = Vector3.Lerp(beamSphere.localScale, Vector3.one * beamStrength * 0.04f, Time.deltaTime * 6.0f);

        if(beamActive == true)
        {

            // Width and height shrink toward zero while the length stays 20.
            beam.transform.localScale = Vector3.Lerp(beam.transform.localScale, new Vector3(0.0f, 0.0f, 20.0f), Time.deltaTime * 3);
            if(beam.transform.localScale.x < 0.01f)
            {
                beamActive = false;
                beam.SetActive(false);
            }
        }

	}
    
    public void startCharge()
    {
        int chargeQuantity = saveManager.GetInt("chargeQuantity");
        if(chargeQuantity <= 0)
        {
            return;
        }

        beamParticle.Play();

        // Each chargeSpeed level cuts 0.6 seconds from 4: level 5 gives a one second charge.
        beamSpeed = 4 - (saveManager.GetInt("chargeSpeed") * 0.6f);

        animator.SetBool("charge", true);

        audioSrc.clip = chargeSound;
        audioSrc.pitch = 0.5f;
        audioSrc.Play();
        charging = true;
        beamStrength = 0;
    }

    public void endCharge()
    {
        // Runs on every release, including a charge too weak to fire.
        pWeapons.resetRefillCounter();

        beamParticle.Stop();

        animator.SetBool("charge", false);
        charging = false;
        audioSrc.Stop();

        // Strictly above half strength; a shot raises the alert level by 100 and uses one charge.
        if(beamStrength > 0.5f)
        {
            if(playerAlertTrigger.trigger)
                playerAlertTrigger.trigger.updateAlertTrigger(100.0f);

            animator.SetBool("shoot", true);
            StartCoroutine(resetShoot());


            audioSrc.PlayOneShot(shotSound);


            beamActive = true;
            // Width is strength times 0.03, so a full charge gives 0.03.
            beam.transform.localScale = new Vector3(beamStrength * 0.03f, beamStrength * 0.03f, 20.0f);
            beam.SetActive(true);

            pWeapons.reduceWeaponQuantity(1);
            pWeapons.ControllerVibrationCurrentWeapon();
        }
        beamStrength = 0;

        // Leaves qText visible whatever state the blink ended in.
        qText.enabled = true;
    }

    IEnumerator resetShoot()
    {
        yield return new WaitForSeconds(0.25f);

        animator.SetBool("shoot", false);
    }
}
