// Engine stand-in: UnityEngine.Debug. Messages go to the console and to the host's log.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { EngineHost.WriteLog(LogType.Log, message); }
		/// <summary>
		/// Context is ignored here; Unity's editor uses it to highlight the object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.WriteLog(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.WriteLog(LogType.Error, message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { EngineHost.WriteLog(LogType.Exception, exception); }
	}
}
