// Engine stand-in: the log, kept in EngineHost.log and passed to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			EngineHost.log.Add((type, text));
			// Unity passes the call's real stack trace here; this stub passes an exception's own
			// text, and an empty string for other entries.
			Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
		}
	}
}
