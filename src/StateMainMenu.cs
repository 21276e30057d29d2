/*
 * The root main-menu state. On entry it hides the back button and points the menu camera at the
 * center pivot. It then acts on the saved main tutorial step: at Controls it skips the menu and
 * starts the first career race, and at Done it runs the owner's tier check. Option taps are routed
 * by the option object's name to the matching owner state. LoadFirstRace fills
 * Blackboard.raceConfig from the first race of tier 0 for the current build's category, then loads
 * that race's scene.
 */
using UnityEngine;

[System.Serializable]
public class StateMainMenu : MainMenuState
{
	public override void Enter()
	{
		base.Enter();

		owner.backButton.gameObject.SetActive(false);
		owner.menuCamera.Set(owner.centerPivot, 1.75f, new Vector2(130f, 0f), new Vector2(.5f, .5f));

		SaveGame.TutorialInfo.MaintutorialState _tutorialState = Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState;

		// Any tutorial step other than Controls or Done leaves the menu shown as it is.
		if(_tutorialState == SaveGame.TutorialInfo.MaintutorialState.Controls)
		{
			LoadFirstRace();
		}
		else if(_tutorialState == SaveGame.TutorialInfo.MaintutorialState.Done)
		{
			owner.CheckTier();
		}
	}

	public override void OnOptionClicked(int _idx, Transform _option)
	{
		// The match is on the transform's name, so renaming an option in the scene breaks its
		// route, and names not listed here do nothing.
		switch(_option.name)
		{
		case "Career":
			ChangeState(owner.stateCareer);
			break;
		case "Workshop":
			// The workshop opens on the car part set indexed by the current build number.
			owner.selectedCar = owner.carParts[BuildManager.Instance.GetIntBuild()];
			ChangeState(owner.stateWorkshop);
			break;
		case "Gacha":
			ChangeState(owner.stateGacha);
			break;
		case "Options":
			ChangeState(owner.stateOptions);
			break;
		}
	}

	/// <summary>
	/// This is left empty because the back button is hidden on this menu.
	/// </summary>
	public override void OnBackClicked(BoundingBoxButton _button)
	{
	}

	private void LoadFirstRace()
	{
		// The build number is read as the vehicle category, so it also indexes tierRaces.
		Blackboard.ScenarioType _category = (Blackboard.ScenarioType)BuildManager.Instance.GetIntBuild();
		CareerDef.LadderRace.RaceSet[] _races = Blackboard.Instance.careerDef.tier[0].tierRaces[(int)_category].ladderRaces.races;
		CareerDef.LadderRace.RaceSet _raceInfo = _races[0];

		// The handicap is worked out from the CPU settings of every race in the ladder, while the
		// race itself uses only the first race's CPU settings.
		Blackboard.RaceConfig.CPUSettings[] _racesCPU = new Blackboard.RaceConfig.CPUSettings[_races.Length];
		for(int i = 0; i < _racesCPU.Length; i++)
		{
			_racesCPU[i] = _races[i].cpuSettings;
		}

		Blackboard.Instance.raceConfig.handicapSettings = StateCareer.GetHandicap(_racesCPU, TRN2Utils.GetCarSpecs(_category), 0);
		Blackboard.Instance.raceConfig.cpuSettings = _raceInfo.cpuSettings;
		Blackboard.Instance.raceConfig.careerSettings.Set(0, TierNode.ItemType.Race, 0);

		CareerDef.Circuit _circuit = _raceInfo.circuits[0];
		StagesDef2.StageDef _stage = Blackboard.Instance.stagesDef2.GetStage(_category, _circuit.stage);

		Blackboard.Instance.raceConfig.Set(_stage.circuitIndex, _circuit.mirrored, owner.stateCareer.nLapsCarrer, owner.stateCareer.nCarPerCarrer, Blackboard.GameMode.Championship);

		// Concatenating with an empty string turns the stage's scene value into the scene name to
		// load.
		SceneLoader.LoadScene("" + _stage.scene, false, null);
	}
}
