/*
 * Loads a scene by name, optionally additively, and runs an optional callback on the next
 * sceneLoaded event.
 */
using System;
using UnityEngine.SceneManagement;

public static class SceneLoader
{
	public static void LoadScene(string _scene, bool _additive = false, Action _callback = null)
	{
		if(_callback != null)
		{
			Action<Scene, LoadSceneMode> onSceneLoaded = null;
			onSceneLoaded = delegate(Scene _loaded, LoadSceneMode _mode)
			{
				// The handler unsubscribes itself first, so the callback fires only once.
				SceneManager.sceneLoaded -= onSceneLoaded;
				_callback();
			};

			SceneManager.sceneLoaded += onSceneLoaded;
		}

		SceneManager.LoadScene(_scene, _additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
	}
}
