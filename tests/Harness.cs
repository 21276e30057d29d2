/*
 * Builds GameHost instances for the tests, each with its own data folder, so saves do not carry
 * over unless a test reuses dataPath. KeptObjects adds the kept-object scene content. Menu goes
 * further, through the splash to the main menu with a prepared save. Scene starts one scene on a
 * bare host. Test parallelization is off for the assembly because the tests share static state
 * such as Blackboard.Instance, Input, Time.timeScale and the console.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static GameHost Host(string _build = "f1")
	{
		// The GUID in format N gives 32 hex digits without dashes, a new folder name for each
		// host.
		return new GameHost(_build, Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
	}

	public static GameHost KeptObjects(string _build = "f1")
	{
		GameHost host = Host(_build);
		Engine.Build(() => Scenes.KeptObjects(host));
		return host;
	}

	public static GameHost Menu(string _build = "f1", Action<SaveGame> _setUp = null)
	{
		// These static flags are cleared before every menu start, so a value left by an earlier
		// test, such as the jumpToMap that StageAndGo leaves set, does not carry over.
		MenuState2.jumpToMap = false;
		MenuState2.jumpToMultiplayer = false;
		GameHost host = KeptObjects(_build);
		// Marked done before _setUp so a callback may still change it, and before Save so the
		// splash loads the prepared save.
		Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.Done;
		if (_setUp != null)
			_setUp(Blackboard.Instance.saveGame);
		Blackboard.Instance.Save();
		host.Start("splash");
		host.Wait(2f);
		return host;
	}

	public static GameHost Scene(string _scene, string _build = "f1")
	{
		GameHost host = Host(_build);
		host.Start(_scene);
		return host;
	}
}
