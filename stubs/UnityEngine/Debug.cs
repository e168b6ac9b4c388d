// Stand-in for Unity's engine (UnityEngine): Debug logging to the console; errors are counted in Host.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }

		public static void LogWarning(object message) { Console.WriteLine("Warning: " + (message ?? "Null")); }

		/// <summary>Printed and counted in Host.ErrorCount.</summary>
		public static void LogError(object message) { Engine.Error(message == null ? "Null" : message.ToString()); }

		public static void LogException(Exception exception) { Engine.Exception(exception); }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
