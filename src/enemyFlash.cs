/*
 * On a hurt message, it briefly swaps every material on this renderer for one white unlit
 * material, then puts the originals back. On death, it lowers a _DissolvePower value on each
 * material over time and then hides the renderer.
 */
using UnityEngine;
using System.Collections;

public class enemyFlash : MonoBehaviour
{
    public bool ignoreFlash;
    Material[] origMats;
    /// <summary>
    /// Set for the length of a flash, so a hit during a flash is ignored and origMats never
    /// captures the white materials.
    /// </summary>
    bool use;

    void Start ()
    {
	
	}

    public void enemyHurt()
    {
        StartCoroutine(doFlash());
    }

    IEnumerator doFlash()
    {
        if (ignoreFlash)
        {
            // With ignoreFlash set, it waits one frame and ends without flashing.
            yield return new WaitForEndOfFrame();
            yield break;
        }
        if (use == false)
        {
            use = true;
            Renderer rend = GetComponent<Renderer>();
            if (rend != null)
            {
                origMats = rend.materials;
                Material mat = new Material(Shader.Find("Unlit/Color"));
                mat.color = Color.white;
                // Every slot gets the same white material, so all submeshes flash alike.
                Material[] mats = new Material[rend.materials.Length];
                for (int i = 0; i < mats.Length; i++)
                {
                    mats[i] = mat;
                }
                rend.materials = mats;
                yield return new WaitForSeconds(0.1f);
                rend.materials = origMats;
            }
            use = false;
        }
    }

    public void enemyDied()
    {
        StartCoroutine(dissolveAnimation());
    }

    IEnumerator dissolveAnimation()
    {
        float t = 0.65f;
        // t starts at 0.65 and drops by half of deltaTime each frame, so going below -0.5 takes
        // about (0.65 + 0.5) / 0.5 = 2.3 seconds.
        while (t > -0.5f)
        {
            for (int i = 0; i < GetComponent<Renderer>().materials.Length; i++)
            {
                GetComponent<Renderer>().materials[i].SetFloat("_DissolvePower",t);
            }
            t-= Time.deltaTime/2;
            yield return new WaitForEndOfFrame();
        }
        Renderer rend = GetComponent<Renderer>();
        if (rend)
        {
            rend.enabled = false;
        }
    }
}
