using UnityEngine;

public class MainCamera : MonoBehaviour {
	
	public Camera m_mainCamera;

	// Use this for initialization
	void Start () {
		DepthTextureMode depthFlag = m_mainCamera.depthTextureMode;
		// OR keeps any other depth texture flags already set on the camera.
		depthFlag = depthFlag | DepthTextureMode.Depth;
		m_mainCamera.depthTextureMode = depthFlag;
	}
	
	// Update is called once per frame
	void Update () {
		// Reapplied every frame so the depth flag comes back if anything clears it.
		DepthTextureMode depthFlag = m_mainCamera.depthTextureMode;
		depthFlag = depthFlag | DepthTextureMode.Depth;
		m_mainCamera.depthTextureMode = depthFlag;
	}
}
