// Engine stand-in: the game clock, advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		static float s_DeltaTime, s_TimeScale = 1f;
		internal static bool inFixedStep;
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		/// <summary>
		/// Unlike Unity, which smooths deltaTime over recent frames, this stub returns the last
		/// frame's scaled delta with no smoothing.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0 ? 0 : value; } }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			s_DeltaTime = dt * s_TimeScale;
			time += s_DeltaTime;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = realtimeSinceStartup = s_DeltaTime = unscaledDeltaTime = 0;
			s_TimeScale = 1f; frameCount = 0; inFixedStep = false;
		}
	}
}
