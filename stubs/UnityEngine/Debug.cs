// Stand-in for UnityEngine.Debug: the log. Errors and exceptions are kept so the host can
// show them (the Player) or fail on them (the tests).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static readonly List<string> s_errors = new List<string>();

		/// <summary>Every log line, with its type; the host decides what to show.</summary>
		public static event Action<LogType, string> Logged;
		/// <summary>Errors and exceptions logged since the last ClearErrors.</summary>
		public static IReadOnlyList<string> Errors { get { return s_errors; } }
		public static void ClearErrors() { s_errors.Clear(); }

		static void Write(LogType type, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) s_errors.Add(text);
			Logged?.Invoke(type, text);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
	}
}
