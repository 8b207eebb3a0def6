using UnityEngine;

/// <summary>
/// Sets up a scanned model for the catalog's preview: the scan camera is placed to frame it, and
/// the model goes on the layer the scan camera draws.
/// </summary>
public class scanModelSetup : MonoBehaviour {

	/// <summary>
	/// The camera's place from the model and the point it looks at, both in units of the model's
	/// size (its largest scale).
	/// </summary>
	public Vector3 cameraOffset = new Vector3(0f, 1f, -3f);
	public float lookHeight = 0.5f;

	public string specialLayer = "ScanModel";

	public void moveCameraForPose () {
		Vector3 scale = transform.lossyScale;
		float size = Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
		scanCamera.camTransform.position = transform.position + cameraOffset * size;
		scanCamera.camTransform.LookAt(transform.position + Vector3.up * lookHeight * size);
	}

	public void setToSpecialLayer () {
		int layer = LayerMask.NameToLayer(specialLayer);
		if (layer < 0) return;
		Transform[] parts = GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < parts.Length; i++) {
			parts[i].gameObject.layer = layer;
		}
	}
}
