// Stand-in for the Unity engine: Resources, loading data files under Resources.root and prefabs the host registers; TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
		static readonly string[] imageExtensions = { ".png" };
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static string root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void RegisterPrefab(string _path, Func<GameObject> _build)
		{
			prefabs[_path] = _build;
			loaded.Remove(_path);
		}

		public static Object Load(string _path)
		{
			if (loaded.TryGetValue(_path, out Object found) && found != null)
			{
				return found;
			}
			found = prefabs.TryGetValue(_path, out Func<GameObject> build) ? Engine.BuildAsset(build) : LoadFile(_path);
			if (found is not null)
			{
				loaded[_path] = found;
			}
			return found;
		}

		public static T Load<T>(string _path) where T : Object
		{
			return (T)Load(_path, typeof(T));
		}

		public static Object Load(string _path, Type _type)
		{
			Object found = Load(_path);
			if (found is GameObject go && typeof(Component).IsAssignableFrom(_type))
			{
				return go.GetComponent(_type);
			}
			return _type.IsInstanceOfType(found) ? found : null;
		}

		/// <summary>
		/// Returns nothing, whereas Unity returns an AsyncOperation. It only forgets cached file
		/// assets and keeps registered prefabs cached.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
			List<string> files = new List<string>();
			foreach (string path in loaded.Keys)
			{
				if (!prefabs.ContainsKey(path))
				{
					files.Add(path);
				}
			}
			foreach (string path in files)
			{
				loaded.Remove(path);
			}
		}

		internal static void ClearCache()
		{
			loaded.Clear();
		}

		static Object LoadFile(string _path)
		{
			string directory = Path.Combine(root, Path.GetDirectoryName(_path) ?? "");
			if (!Directory.Exists(directory))
			{
				return null;
			}
			string baseName = Path.GetFileName(_path);
			foreach (string file in Directory.GetFiles(directory))
			{
				string extension = Path.GetExtension(file).ToLowerInvariant();
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), baseName, StringComparison.OrdinalIgnoreCase) || extension == ".meta")
				{
					continue;
				}
				byte[] bytes = File.ReadAllBytes(file);
				if (Array.IndexOf(imageExtensions, extension) >= 0)
				{
					Texture2D texture = new Texture2D(1, 1);
					texture.LoadImage(bytes);
					texture.name = baseName;
					return texture;
				}
				// Only .json, .txt and .bytes become a TextAsset. Unity also imports types such as
				// .xml and .csv this way.
				if (Array.IndexOf(textExtensions, extension) >= 0)
				{
					return new TextAsset(bytes) { name = baseName };
				}
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(string _text)
		{
			data = Encoding.UTF8.GetBytes(_text);
		}

		internal TextAsset(byte[] _bytes)
		{
			data = _bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
