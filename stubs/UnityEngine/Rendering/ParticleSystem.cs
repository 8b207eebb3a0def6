// Engine stand-in: particle systems keep their settings and play state, and emit nothing.
namespace UnityEngine
{
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = 0f; constantMax = constant; }
			public ParticleSystemCurveMode mode { get; set; }
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public MinMaxCurve rate { get { return system.m_Rate; } set { system.m_Rate = value; } }
		}

		MinMaxCurve m_Rate = 10f;

		public bool isPlaying { get; private set; }
		public float startSpeed { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>
		/// Only the isPlaying flag changes here; Unity's Play also starts emitting particles.
		/// </summary>
		public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = true; }
		public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = false; }

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
	}
}
