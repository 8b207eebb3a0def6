// Engine stand-in: scene lighting settings and lights, kept as plain values.
namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine
{
	using UnityEngine.Rendering;

	public static class RenderSettings
	{
		public static AmbientMode ambientMode { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
		public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
		public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
		public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
