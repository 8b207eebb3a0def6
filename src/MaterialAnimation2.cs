/*
 * Scrolls the main texture of this object's renderer material along U, V or both each frame, and
 * with smart set stops updating while the renderer is off screen.
 */
using UnityEngine;

[System.Serializable]
public class MaterialAnimation2 : MonoBehaviour 
{
	public float scrollSpeed = 0.5f;
	public bool u,v;
	public bool smart = true;
	Material cachedMaterial;
	float offset;
	public void Start () 
	{
		// Renderer.material gives this renderer its own material instance, so the scrolling
		// affects only this object.
		cachedMaterial = GetComponent<Renderer>().material;				
	}

	public void Update () 
	{
		offset += scrollSpeed * Time.smoothDeltaTime % 1f;
		// With neither u nor v set, the offset still accumulates but no texture offset is written.
		if(u && v)
			cachedMaterial.SetTextureOffset ("_MainTex", new Vector2 (offset, offset));
		else if(u)
			cachedMaterial.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
		else if(v)
			cachedMaterial.SetTextureOffset ("_MainTex", new Vector2(0, offset));
	}

	public void OnBecameVisible() 
	{
		if(smart) 
			enabled = true;
	}

	public void OnBecameInvisible() 
	{
		if(smart) 
			enabled = false;
	}
}
