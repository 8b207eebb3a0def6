/*
 * Renders a camera with its own ambient lighting and captures its output as a JPG. OnPreRender
 * saves the scene's RenderSettings ambient values and applies the scan lighting given through
 * SetScanLightingInfo. OnPostRender and OnDisable put the saved values back, so other cameras see
 * the normal scene lighting. The static camera and camTransform refer to the most recently started
 * instance.
 */
using UnityEngine;

public class scanCamera : MonoBehaviour {

    public static scanCamera camera;
	public static Transform camTransform;
	public Camera cam;

	void Start(){
		camTransform = transform;
		camera = this;
		cam = GetComponent<Camera>();
	}

	//Below methods for changing to scan lighting are inspired from https://answers.unity.com/questions/507113/alternative-lightmapping-options-per-scene.html
    catalogPage.scanInfo.EnvironmentLighting scanLighting;
    /// <summary>
    /// Set only after a swap, so a restore never writes the default values that sceneLighting
    /// starts with over the real scene lighting.
    /// </summary>
    bool lightingChanged;
	//Variables to store current scene lighting info
	catalogPage.scanInfo.EnvironmentLighting sceneLighting = new catalogPage.scanInfo.EnvironmentLighting();

    void OnPreRender()
    {
        ChangeToScanLighting();
    }

    void OnPostRender()
    {
        ResetToSceneLight();
    }

    private void OnDisable()
    {
        ResetToSceneLight();
    }

    void ChangeToScanLighting()
	{
		// Without scan lighting nothing is changed, and the camera renders with the scene
		// lighting.
		if(scanLighting!=null){
			//Under these comments: store current scene lighting settings
			sceneLighting.ambientMode = RenderSettings.ambientMode;
			sceneLighting.ambientIntensity = RenderSettings.ambientIntensity;
			sceneLighting.ambientLightColor = RenderSettings.ambientLight;
			sceneLighting.ambientGroundColor = RenderSettings.ambientGroundColor;
			sceneLighting.ambientEquatorColor = RenderSettings.ambientEquatorColor;
			sceneLighting.ambientSkyColor = RenderSettings.ambientSkyColor;
			
			//Under these comments: setting scene lighting to scan lighting for vehicle
			RenderSettings.ambientMode = scanLighting.ambientMode;
			RenderSettings.ambientIntensity = scanLighting.ambientIntensity;
			RenderSettings.ambientLight = scanLighting.ambientLightColor;
			RenderSettings.ambientGroundColor = scanLighting.ambientGroundColor;
			RenderSettings.ambientEquatorColor = scanLighting.ambientEquatorColor;
			RenderSettings.ambientSkyColor = scanLighting.ambientSkyColor;

            lightingChanged = true;
        }
	}

    void ResetToSceneLight()
    {
        if(lightingChanged)
        {
			//Set back current scene lighting information
			RenderSettings.ambientMode = sceneLighting.ambientMode;
			RenderSettings.ambientIntensity = sceneLighting.ambientIntensity;
			RenderSettings.ambientLight = sceneLighting.ambientLightColor;
			RenderSettings.ambientGroundColor = sceneLighting.ambientGroundColor;
			RenderSettings.ambientEquatorColor = sceneLighting.ambientEquatorColor;
			RenderSettings.ambientSkyColor = sceneLighting.ambientSkyColor;

            lightingChanged = false;
        }
    }

    //Set scan lighting information
    public void SetScanLightingInfo(catalogPage.scanInfo.EnvironmentLighting scanLightingInfo)
    {
        scanLighting = scanLightingInfo;
    }

    //Returns a captured jpg image in bytes
    public byte[] CaptureImage()
    {
		// Needs cam.targetTexture to be set. Rendering manually runs the pre- and post-render
		// hooks, so the capture uses the scan lighting. ReadPixels copies from
		// RenderTexture.active, which is why it is set first and cleared afterwards.
		RenderTexture rt = cam.targetTexture;
        
		cam.Render();
		
        RenderTexture.active = rt;
 
		Texture2D img = new Texture2D(cam.targetTexture.width, cam.targetTexture.height);
        img.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
        img.Apply();

		byte[] bytes = img.EncodeToJPG();

        RenderTexture.active = null;

        return bytes;
    }
}
