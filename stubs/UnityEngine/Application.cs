// Stand-in for the Unity engine: Application (data folders the host sets, frame rate, system language) and SystemLanguage.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string persistentPath = Path.Combine(Path.GetTempPath(), "Game", "persistent");

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = value; }
		}

		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");

		public static int targetFrameRate { get; set; } = -1;
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Spanish = 34,
		Unknown = 42
	}
}
