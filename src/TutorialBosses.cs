/*
 * Runs the bosses tutorial only when the saved main tutorial state is Bosses; otherwise the object
 * destroys itself. The setup matches the boats tutorial, and it also sets skipHardRaceWarning. The
 * steps chain through pop-up callbacks. First the career button is highlighted. The boss nodes are
 * then hidden during the READY pop-up and shown again for a TierIntro of tier 0. Next, the boss
 * matching the build type is highlighted, then the Go button, and touching Go sets both handicap
 * offsets to 10. Numbered analytics design events mark three of the steps.
 */
using UnityEngine;

public class TutorialBosses : MonoBehaviour {

	public GameObject tutorialPrefab;

	private Tutorial tutorial;

	public MenuState2 menuState2;
	private FSM menuState2FSM;

	public Camera camera2D;
	public MenuBottomBar menuBottomBar;

	public Camera camera3D;
	public GameObject careerButton;
	public TierNode tierNode;	
	public BoundingBoxButton f1RacesButton;
	public BoundingBoxButton f1BossButton;
	public BoundingBoxButton dirtRacesButton;
	public BoundingBoxButton dirtBossButton;
	public BoundingBoxButton boatRacesButton;
	public BoundingBoxButton boatBossButton;
	public BoundingBoxButton goButton;
	public MenuCameraController menuCameraController;

	void Start() {
		if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Bosses) {
			menuState2.stateCareer.careerMap.tierNodes[0].autoSelect = false;

			if(Blackboard.Instance.gasMeter.GetNumUnits() == 0) Blackboard.Instance.gasMeter.FillOneUnit();
			tutorial = Instantiate(tutorialPrefab).GetComponent<Tutorial>();
			tutorial.transform.parent = transform;
			tutorial.SetMenuCamera(menuCameraController, tutorial.tutorialCamera.transform, "Tutorial");
			menuState2.stateCareer.skipHardRaceWarning = true;

			TRN2Utils.DoOnNextFrame(this, () => {
				// Runs on the next frame and dims every top-bar button, including inactive ones.
				foreach(BoundingBoxButton button in menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true)) Tutorial.Disable(button.transform);
			});

			Begin ();
		} else {
			Destroy (this.gameObject);
		}
	}

	void Begin() {
		tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_BOSSES_LETS_GO_TO_MAP", () => {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:9:PopUpEndRace");
			tutorial.SetTarget(camera2D, menuBottomBar, careerButton);
			Tutorial.Disable(menuBottomBar, careerButton);

			// The handler unsubscribes itself on its first call.
			menuBottomBar.onOptionClicked += OnCareerButtonClicked;
		});
	}

	void OnCareerButtonClicked(int _idx, Transform _option) {
		menuBottomBar.onOptionClicked -= OnCareerButtonClicked;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:10:PushMap2");
		tutorial.SetTarget(null, null, null);
		// The three bosses are hidden one frame after the click, while the READY pop-up is open.
		// They become active again when it is dismissed, just before the tier intro.
		TRN2Utils.DoOnNextFrame(this, () => {
			tierNode.F1Boss.gameObject.SetActive(false);
			tierNode.OffroadBoss.gameObject.SetActive(false);
			tierNode.BoatBoss.gameObject.SetActive(false);
		});
		tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_BOSSES_READY", () => {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:11:PopUpBoss");

			tierNode.F1Boss.gameObject.SetActive(true);
			tierNode.OffroadBoss.gameObject.SetActive(true);
			tierNode.BoatBoss.gameObject.SetActive(true);

			// TierIntro lives on a new GameObject. Its completion callback continues to the
			// TRY_BOSS step.
			TierIntro tierIntro = new GameObject("TierIntro").AddComponent<TierIntro>();
			tierIntro.Begin(menuState2, 0, true, () => {
				OnBossIntroFinished();
			});
		});
	}

	void OnBossIntroFinished() {
		tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_BOSSES_TRY_BOSS", () => {
			TRN2Utils.DoOnNextFrame(this, () => {
				// The build type picks the boss. Dirt uses the offroad boss, Boat uses the boat
				// boss, and any other type uses F1. For example, a Boat build dims the tier node,
				// restores BoatBoss, and waits for boatBossButton.
				switch(BuildManager.Instance.GetTypeBuild()) {
					case TypeBuild.Dirt:
						tutorial.SetTarget(camera3D, dirtBossButton, dirtBossButton.gameObject);
						Tutorial.Disable(tierNode.transform);
						Tutorial.Enable(tierNode.OffroadBoss.transform);
						dirtBossButton.onTouch += OnBossButtonClicked;
						break;
					case TypeBuild.Boat:
						tutorial.SetTarget(camera3D, boatBossButton, boatBossButton.gameObject);
						Tutorial.Disable(tierNode.transform);
						Tutorial.Enable(tierNode.BoatBoss.transform);
						boatBossButton.onTouch += OnBossButtonClicked;
						break;
					default:
						tutorial.SetTarget(camera3D, f1BossButton, f1BossButton.gameObject);
						Tutorial.Disable(tierNode.transform);
						Tutorial.Enable(tierNode.F1Boss.transform);
						f1BossButton.onTouch += OnBossButtonClicked;
						break;
				}
			});
		});
	}

	void OnBossButtonClicked(BoundingBoxButton _button) {
		// Dims the chosen boss again, which also turns off its collider, then highlights and
		// restores Go.
		tutorial.SetTarget(camera2D, goButton, goButton.gameObject);
		switch(BuildManager.Instance.GetTypeBuild()) {
			case TypeBuild.Dirt: Tutorial.Disable(tierNode.OffroadBoss.transform); break;
			case TypeBuild.Boat: Tutorial.Disable(tierNode.BoatBoss.transform); break;
			default: Tutorial.Disable(tierNode.F1Boss.transform); break;
		}
		Tutorial.Enable(goButton.transform);

		goButton.onTouch += OnGoButtonClicked;
	}

	void OnGoButtonClicked(BoundingBoxButton _button) {
		// Sets both handicap offsets to 10 in the shared race config.
		Blackboard.Instance.raceConfig.handicapSettings.handicapOffset = 10f;
		Blackboard.Instance.raceConfig.handicapSettings.hardPathOffset = 10f;
	}
}
