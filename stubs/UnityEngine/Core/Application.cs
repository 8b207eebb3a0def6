// Engine stand-in: the application, the screen and the cursor.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		static string s_DataPath;
		/// A real folder; the host may point it elsewhere.
		public static string persistentDataPath
		{
			get
			{
				if (s_DataPath == null) s_DataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(s_DataPath);
				return s_DataPath;
			}
			set { s_DataPath = value; }
		}
		public static int targetFrameRate { get; set; } = -1;
		/// Raised by Quit, as the engine does before the application ends.
		public static event Action quitting;
		public static void Quit() { Debug.Log("Application.Quit"); quitting?.Invoke(); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public static class Screen
	{
		public static int width { get; } = 1920;
		public static int height { get; } = 1080;
		public static bool lockCursor { get; set; }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
