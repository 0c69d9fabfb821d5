// Stands in for the engine: the log. Messages go to the standard output, errors and exceptions to
// the standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Console.Out.WriteLine(text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine(text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(text(message));
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception.ToString());
		}
	}
}
