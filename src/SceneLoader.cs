using System;
using UnityEngine.SceneManagement;

public static class SceneLoader
{
	public static void LoadScene(string _scene, bool _additive = false, Action _callback = null)
	{
		if(_callback != null)
		{
			void OnSceneLoaded(Scene _loaded, LoadSceneMode _mode)
			{
				SceneManager.sceneLoaded -= OnSceneLoaded;
				_callback();
			}

			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		SceneManager.LoadScene(_scene, _additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
	}
}
