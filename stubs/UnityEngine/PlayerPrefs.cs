// Stand-in for the Unity engine: PlayerPrefs, small settings kept in playerprefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values is null || loadedFrom != path)
				{
					values = File.Exists(path)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
						: new Dictionary<string, object>();
					loadedFrom = path;
				}
				return values;
			}
		}

		public static int GetInt(string _key, int _defaultValue = 0)
		{
			return Values.TryGetValue(_key, out object value) && value is long number ? (int)number : _defaultValue;
		}

		public static void SetInt(string _key, int _value)
		{
			// The whole file is rewritten on every SetInt. Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			Values[_key] = (long)_value;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}

		internal static void Reset()
		{
			values = null;
			loadedFrom = null;
		}
	}
}
