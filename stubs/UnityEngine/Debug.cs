// Stand-in for UnityEngine.Debug: messages go to standard output (errors and warnings marked) and
// to Application.logMessageReceived.
using System;

namespace UnityEngine {
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug {
		static void Write(LogType type, object message, string stackTrace) {
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(type == LogType.Log ? text : type.ToString().ToUpperInvariant() + ": " + text);
			Application.RaiseLog(text, stackTrace, type);
		}

		/// <summary>
		/// Log and LogWarning give logMessageReceived an empty stack trace and drop the context,
		/// while Unity by default passes the caller's trace.
		/// </summary>
		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, Environment.StackTrace); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
