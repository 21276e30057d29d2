/*
 * Runs the boats tutorial only when the saved main tutorial state is Boats; otherwise the object
 * destroys itself. It spawns a Tutorial, moves the menu camera under the tutorial camera, and then
 * chains steps through callbacks. Dismissing the first pop-up highlights the career button.
 * Clicking it shows a second pop-up, after which the boat race node is highlighted. Touching that
 * node highlights the Go button.
 */
using UnityEngine;

public class TutorialBoats : MonoBehaviour {

	public GameObject tutorialPrefab;

	private Tutorial tutorial;

	public MenuState2 menuState2;
	private FSM menuState2FSM;

	public Camera camera2D;
	public MenuBottomBar menuBottomBar;

	public Camera camera3D;
	public GameObject careerButton;
	public BoundingBoxButton goButton;
	public MenuCameraController menuCameraController;
	private void SetMenuCamera(Transform _parent, string _layer) {
		menuCameraController.transform.parent = _parent;
		menuCameraController.transform.localRotation = Quaternion.identity;
		menuCameraController.transform.localPosition = Vector3.forward * 300f;
		menuCameraController.gameObject.layer = LayerMask.NameToLayer(_layer);
	}

	private TierNode tierNode;
	void Start() {
		if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Boats) {
			menuState2.stateCareer.careerMap.tierNodes[0].autoSelect = false;

			// Makes sure there is at least one gas unit.
			if(Blackboard.Instance.gasMeter.GetNumUnits() == 0) Blackboard.Instance.gasMeter.FillOneUnit();
			tutorial = Instantiate(tutorialPrefab).GetComponent<Tutorial>();
			tutorial.transform.parent = transform;
			tutorial.SetMenuCamera(menuCameraController, tutorial.tutorialCamera.transform, "Tutorial");
			// Runs on the next frame, after Begin has already been called. It dims every top-bar
			// button, including inactive ones, and keeps only the BoatRace child of the current
			// tier node active. tierNode is first assigned here, so the later steps depend on it.
			TRN2Utils.DoOnNextFrame(this, () => {
				tierNode = menuState2.stateCareer.careerMap.tierNodes[menuState2.stateCareer.currentTier];
				foreach(BoundingBoxButton button in menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true)) Tutorial.Disable(button.transform);
				foreach(Transform child in tierNode.transform) child.gameObject.SetActive(child == tierNode.BoatRace.transform);
			});
			Begin ();
		} else {
			Destroy (this.gameObject);
		}
	}

	void Begin() {
		tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_BOATS_WELL_DONE", () => {
			tutorial.SetTarget(camera2D, menuBottomBar, careerButton);
			Tutorial.Disable(menuBottomBar, careerButton);

			// Subscribed only after the pop-up closes. The handler removes itself on the first
			// click.
			menuBottomBar.onOptionClicked += OnCareerButtonClicked;
		});
	}

	void OnCareerButtonClicked(int _idx, Transform _option) {
		menuBottomBar.onOptionClicked -= OnCareerButtonClicked;
		tutorial.SetTarget(null, null, null);
		tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_BOATS_BOAT_RACES", () => {
			// Waits one frame, then dims the whole tier node and restores only BoatRace, so only
			// that node keeps a working collider.
			TRN2Utils.DoOnNextFrame(this, () => {
				tutorial.SetTarget(camera3D, tierNode.BoatRace, tierNode.BoatRace.gameObject);
				Tutorial.Disable(tierNode.transform);
				Tutorial.Enable(tierNode.BoatRace.transform);
				tierNode.BoatRace.onTouch += OnBoatRacesButtonClicked;
			});
		});
	}

	void OnBoatRacesButtonClicked(BoundingBoxButton _button) {
		// Moves the highlight to the Go button in the 2D camera and restores its alpha and
		// collider.
		tutorial.SetTarget(camera2D, goButton, goButton.gameObject);
		Tutorial.Enable(goButton.transform);
	}
}
