// The host: MenuScene.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class MenuScene
{
	public static void Register(GameHost _host)
	{
		SceneManager.RegisterScene("main_menu", () => { Debug.Log("main_menu: Blackboard " + (Blackboard.Instance != null) + " BuildManager " + (BuildManager.Instance != null)); });
	}
}
