/*
 * Base for map tutorials. ShouldPlay returns false here, so this class on its own always destroys
 * itself in Start; subclasses override ShouldPlay and may override Begin. When it plays, it spawns
 * the Tutorial and moves the menu camera. On the next frame it dims the top bar and the left and
 * right buttons and turns off the map collider. The default Begin shows a pop-up and waits for the
 * career button, then shows a second pop-up. After that it hides the overlay and leaves the three
 * race nodes of the current tier touchable.
 */
using UnityEngine;

public class TutorialBosses2 : MonoBehaviour {

	public GameObject tutorialPrefab;
	protected Tutorial tutorial;

	public MenuState2 menuState2;
	protected FSM menuState2FSM;

	public Camera camera2D;
	public MenuBottomBar menuBottomBar;

	public Camera camera3D;
	public GameObject careerButton;
	public BoundingBoxButton goButton;
	public MenuCameraController menuCameraController;
	public BoxCollider mapCollider;
	public BoundingBoxButton leftButton;
	public BoundingBoxButton rightButton;

	protected TierNode tierNode;
	
	protected virtual bool ShouldPlay() {
		return false;
	}

	void Start() {
		if (ShouldPlay()) {
			if(Blackboard.Instance.gasMeter.GetNumUnits() == 0) Blackboard.Instance.gasMeter.FillOneUnit();
			tutorial = Instantiate(tutorialPrefab).GetComponent<Tutorial>();
			tutorial.transform.parent = transform;
			tutorial.SetMenuCamera(menuCameraController, tutorial.tutorialCamera.transform, "Tutorial");
			// tierNode is assigned only here, one frame after Begin starts. WaitAnyRaceClick reads
			// it, so it must run later.
			TRN2Utils.DoOnNextFrame(this, () => {
				tierNode = menuState2.stateCareer.careerMap.tierNodes[menuState2.stateCareer.currentTier];
				foreach(BoundingBoxButton button in menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true)) Tutorial.Disable(button.transform);
				Tutorial.Disable(leftButton.transform);
				Tutorial.Disable(rightButton.transform);
				mapCollider.enabled = false;
			});
			Begin ();
		} else {
			Destroy (this.gameObject);
		}
	}
	
	/// <summary>
	/// Highlights the career button and subscribes the handler. The handler has to unsubscribe
	/// itself, as OnCareerButtonClicked does.
	/// </summary>
	protected void WaitCareerClick(MenuBottomBar.OnOptionClicked _onCareerButtonClicked) {
		tutorial.SetTarget(camera2D, menuBottomBar, careerButton);
		Tutorial.Disable(menuBottomBar, careerButton);
		menuBottomBar.onOptionClicked += _onCareerButtonClicked;
	}

	protected void WaitAnyRaceClick() {
		TRN2Utils.DoOnNextFrame(this, () => {
			// Deactivating the tutorial object hides the overlay and stops its Update. Then only
			// the three race nodes get their alpha and colliders back.
			tutorial.gameObject.SetActive(false);
			Tutorial.Disable(tierNode.transform);
			Tutorial.Enable(tierNode.F1Race.transform);
			Tutorial.Enable(tierNode.OffroadRace.transform);
			Tutorial.Enable(tierNode.BoatRace.transform);
		});
	}
	
	protected virtual void Begin() {
		tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_BOSS2_BEAT_ANOTHER_BOSS", () => {
			WaitCareerClick(OnCareerButtonClicked);
		});
	}

	void OnCareerButtonClicked(int _idx, Transform _option) {
		menuBottomBar.onOptionClicked -= OnCareerButtonClicked;
		tutorial.SetTarget(null, null, null);
		tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_BOSS2_FOCUS", () => {
			WaitAnyRaceClick();
		});
	}
}
