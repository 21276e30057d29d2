// The host's scenes: what the Unity scene files would hold, made on the engine stand-in.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	public static void Register(GameHost _host)
	{
		// The splash builder is registered before the vehicle, pop-up, menu and race builders.
		SceneManager.RegisterScene("splash", () => Splash(_host));
		VehiclePrefabs.Register();
		PopUpPrefabs.Register(_host);
		MenuScene.Register(_host);
		RaceScenes.Register(_host);
	}

	public static void Splash(GameHost _host)
	{
		KeptObjects(_host);
		SceneManager.LoadScene("main_menu");
	}

	public static void KeptObjects(GameHost _host)
	{
		// This is skipped when a Blackboard already exists, so returning to the splash scene makes
		// no duplicate.
		if (Blackboard.Instance == null)
		{
			GameObject kept = new GameObject("Blackboard");
			BuildManager buildManager = kept.AddComponent<BuildManager>();
			// "dirt" selects Dirt, "boat" selects Boat, and any other build string selects
			// SpeedCar.
			buildManager.typeBuild = _host.build == "dirt" ? TypeBuild.Dirt : _host.build == "boat" ? TypeBuild.Boat : TypeBuild.SpeedCar;
			Blackboard blackboard = kept.AddComponent<Blackboard>();
			// Blackboard's Awake runs inside AddComponent, so these pop-up prefabs are assigned
			// only after its data and save have loaded.
			blackboard.characterInfoPopUpPrefab = Resources.Load("PopUps/CharacterPopUp") as GameObject;
			blackboard.gachaPopUp2 = Resources.Load("PopUps/Gacha2PopUp") as GameObject;
		}
	}
}
