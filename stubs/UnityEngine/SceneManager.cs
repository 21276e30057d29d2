// Stand-in for the Unity engine: SceneManager and Scene; a scene is a builder the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string activeScene = "";
		static string pendingScene;
		static LoadSceneMode pendingMode;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void RegisterScene(string _name, Action _build)
		{
			scenes[_name] = _build;
		}

		public static void LoadScene(string _sceneName, LoadSceneMode _mode = LoadSceneMode.Single)
		{
			if (!scenes.ContainsKey(_sceneName))
			{
				Debug.LogError("Scene '" + _sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScene = _sceneName;
			pendingMode = _mode;
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = activeScene };
		}

		internal static void LoadPending()
		{
			if (pendingScene is not null)
			{
				string name = pendingScene;
				pendingScene = null;
				Load(name, pendingMode);
			}
		}

		internal static void Reset()
		{
			activeScene = "";
			pendingScene = null;
			sceneLoaded = null;
		}

		static void Load(string _sceneName, LoadSceneMode _mode)
		{
			if (_mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.objects.ToArray())
				{
					if (!go.destroyed && go.transform.parentTransform is null && !go.dontDestroyOnLoad)
					{
						Engine.DestroyNow(go);
					}
				}
				activeScene = _sceneName;
				Time.levelLoadTimeValue = Time.timeValue;
			}
			Engine.Build(scenes[_sceneName]);
			sceneLoaded?.Invoke(new Scene { name = _sceneName }, _mode);
		}
	}
}
