/*
 * Walks the player into an offroad race when the save is in the Offroad tutorial state. It spawns
 * the tutorial overlay, hides every child of the current tier node except the offroad race button,
 * and guides taps from the bottom bar's career option to that button and then to the go button.
 * Start calls Begin in the same frame, while the tier node lookup and the top bar disabling wait
 * one frame. Each step is set up inside the previous step's pop-up callback or touch handler.
 */
using GameAnalyticsSDK;
using System;
using UnityEngine;

public class TutorialOffroad : MonoBehaviour
{
    /// <summary>
    /// Reparents the menu camera controller, clears its local rotation, places it 300 units along
    /// the parent's forward axis and moves it to the named layer.
    /// </summary>
    private void SetMenuCamera(Transform _parent, string _layer)
    {
        menuCameraController.transform.parent = _parent;
        menuCameraController.transform.localRotation = Quaternion.identity;
        menuCameraController.transform.localPosition = Vector3.forward * 300f;
        menuCameraController.gameObject.layer = LayerMask.NameToLayer(_layer);
    }

    private void Start()
    {
        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState != SaveGame.TutorialInfo.MaintutorialState.Offroad)
        {
            Destroy(gameObject);
            return;
        }
        // Turns off automatic selection on the first tier node before the career map is used.
        menuState2.stateCareer.careerMap.tierNodes[0].autoSelect = false;
        // Tops up an empty gas meter with a single unit, so there is fuel for the race the
        // tutorial leads to.
        if (Blackboard.Instance.gasMeter.GetNumUnits() == 0)
        {
            Blackboard.Instance.gasMeter.FillOneUnit();
        }
        tutorial = Instantiate(tutorialPrefab).GetComponent<Tutorial>();
        tutorial.transform.parent = transform;
        // Moves the menu camera under the tutorial's own camera on the Tutorial layer.
        tutorial.SetMenuCamera(menuCameraController, tutorial.tutorialCamera.transform, "Tutorial");
        TRN2Utils.DoOnNextFrame(this, delegate
        {
            // Read one frame after Start, so tierNode stays null until then; later steps use it
            // only after a pop-up and a tap.
            tierNode = menuState2.stateCareer.careerMap.tierNodes[menuState2.stateCareer.currentTier];
            foreach (BoundingBoxButton boundingBoxButton in menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true))
            {
                Tutorial.Disable(boundingBoxButton.transform);
            }
            foreach (Transform child in tierNode.transform)
            {
                // Keeps only the offroad race button visible among the node's direct children.
                child.gameObject.SetActive(child == tierNode.OffroadRace.transform);
            }
        });
        Begin();
    }

    private void Begin()
    {
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_OFFROAD_INTRO", delegate ()
        {
            tutorial.SetTarget(camera2D, menuBottomBar, careerButton);
            Tutorial.Disable(menuBottomBar, careerButton);
            menuBottomBar.onOptionClicked += OnCareerButtonClicked;
        });
    }

    private void OnCareerButtonClicked(int _idx, Transform _option)
    {
        // Unsubscribes first, so later bottom bar clicks no longer drive the tutorial.
        menuBottomBar.onOptionClicked -= OnCareerButtonClicked;
        // Removes the highlight while the next pop-up is showing.
        tutorial.SetTarget(null, null, null);
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_OFFROAD_READY", delegate ()
        {
            TRN2Utils.DoOnNextFrame(this, delegate
            {
                tutorial.SetTarget(camera3D, tierNode.OffroadRace, tierNode.OffroadRace.gameObject);
                // Disabling the node and then enabling one child leaves the offroad button as the
                // only touchable part.
                Tutorial.Disable(tierNode.transform);
                Tutorial.Enable(tierNode.OffroadRace.transform);
                tierNode.OffroadRace.onTouch += OnOffroadRacesButtonClicked;
            });
        });
    }

    private void OnOffroadRacesButtonClicked(BoundingBoxButton _button)
    {
        // Moves the highlight to the go button in the 2D view and makes it touchable; no later
        // step is chained from here.
        tutorial.SetTarget(camera2D, goButton, goButton.gameObject);
        Tutorial.Enable(goButton.transform);
    }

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

    /// <summary>
    /// Looked up from the current tier index on the frame after Start.
    /// </summary>
    private TierNode tierNode;
}
