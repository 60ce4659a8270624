// Stand-in for the Unity engine: Debug writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();

		public static void Log(object message)
		{
			// Log, warning and error calls pass an empty stack trace to the console and the log
			// event; Unity fills in the caller's stack.
			Write(LogType.Log, message, "");
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(LogType.Log, string.Format(format, args), "");
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message, "");
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write(LogType.Warning, string.Format(format, args), "");
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message, "");
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Write(LogType.Error, string.Format(format, args), "");
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (gate)
			{
				string prefix = type == LogType.Log ? "" : "[" + type + "] ";
				Console.WriteLine(prefix + text + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
			}
			// As in Unity, logMessageReceived is raised on the main thread only.
			if (PlayerLoop.mainThreadId == 0 || PlayerLoop.mainThreadId == Environment.CurrentManagedThreadId) Application.RaiseLog(text, stackTrace, type);
		}
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}
}
