// Engine stand-in: cameras, with a plain perspective screen mapping.
namespace UnityEngine
{
	[System.Flags]
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderTexture targetTexture { get; set; }

		/// <summary>
		/// Empty here; Unity's Render draws the camera's view into its target.
		/// </summary>
		public void Render() { }

		void Viewport(out float x0, out float y0, out float halfW, out float halfH)
		{
			float w = targetTexture != null ? targetTexture.width : Screen.width;
			float h = targetTexture != null ? targetTexture.height : Screen.height;
			x0 = rect.x * w; y0 = rect.y * h; halfW = rect.width * w / 2f; halfH = rect.height * h / 2f;
		}

		float TanHalfFov() { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Viewport(out float x0, out float y0, out float hw, out float hh);
			Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float k = hh / (c.z * TanHalfFov());
			return new Vector3(x0 + hw + c.x * k, y0 + hh + c.y * k, c.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Viewport(out float x0, out float y0, out float hw, out float hh);
			float dx = (position.x - x0 - hw) / hh, dy = (position.y - y0 - hh) / hh;
			float t = TanHalfFov();
			return new Ray(transform.position, (transform.rotation * new Vector3(dx * t, dy * t, 1f)).normalized);
		}
	}
}
