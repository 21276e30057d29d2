// Stand-in for the Unity engine: Debug, logging to standard output; the drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get; set; }

		public static void Log(object _message)
		{
			Console.WriteLine(_message);
		}

		/// <summary>
		/// The context is ignored here, while Unity uses it to link the message to that object.
		/// </summary>
		public static void Log(object _message, Object _context)
		{
			Console.WriteLine(_message);
		}

		public static void LogWarning(object _message)
		{
			Console.WriteLine("Warning: " + _message);
		}

		public static void LogWarning(object _message, Object _context)
		{
			LogWarning(_message);
		}

		public static void LogError(object _message)
		{
			Console.WriteLine("Error: " + _message);
		}

		public static void LogError(object _message, Object _context)
		{
			LogError(_message);
		}

		public static void LogException(Exception _exception)
		{
			Console.WriteLine("Exception: " + _exception);
		}

		public static void DrawLine(Vector3 _start, Vector3 _end)
		{
		}

		public static void DrawLine(Vector3 _start, Vector3 _end, Color _color)
		{
		}

		public static void DrawLine(Vector3 _start, Vector3 _end, Color _color, float _duration)
		{
		}
	}
}
