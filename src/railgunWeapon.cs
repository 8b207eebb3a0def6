/*
 * Shows a brief beam for a given index. activateBeam enables beams[num], aims the pivot at the
 * same index along dir and plays the shot sound. resetBeam then narrows the beam and hides it, so
 * beams and pivots must line up by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class railgunWeapon : MonoBehaviour
{
	public GameObject[] beams;
	public Transform[] pivots;
	
	public AudioClip shootSound;
	AudioSource audioSrc;
	
    // Start is called before the first frame update
    void Start()
    {
	    audioSrc = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void activateBeam(int num, Vector3 dir, float damage)
    {
	    beams[num].SetActive(true);
	    
	    pivots[num].LookAt(pivots[num].position + dir);
	    
	    StartCoroutine(resetBeam(num));
	    
	    audioSrc.PlayOneShot(shootSound);
    }
    
    IEnumerator resetBeam(int num)
    {
	    float lifeTime = 0.1f;
	    
	    while(lifeTime > 0)
	    {
		    // Width shrinks from 0.2 toward 0 over about 0.1 s while the length along z is kept.
		    beams[num].transform.localScale = new Vector3(lifeTime * 2, lifeTime * 2, beams[num].transform.localScale.z);
		    
		    lifeTime -= Time.deltaTime;
		    
		    yield return new WaitForEndOfFrame();
	    }
	    
	    yield return new WaitForEndOfFrame();
	    
	    beams[num].SetActive(false);
    }
}
