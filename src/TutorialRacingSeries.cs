/*
 * Runs the racing series tutorial when the save is in the RacingSeries state. It spawns the
 * tutorial overlay, tops up empty gas, and keeps only the F1 races button visible among the tier
 * node's children. It then leads the player from the bottom bar's career option to that button and
 * on to the go button. Steps are chained through pop-up callbacks and touch events, and numbered
 * analytics design events mark each one. Start calls Begin immediately, while the top bar
 * disabling and child filtering wait one frame.
 */
using GameAnalyticsSDK;
using System;
using UnityEngine;

public class TutorialRacingSeries : MonoBehaviour
{
    /// <summary>
    /// Reparents the menu camera controller, clears its local rotation, places it 300 units along
    /// the parent's forward axis and switches it to the named layer.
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
        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState != SaveGame.TutorialInfo.MaintutorialState.RacingSeries)
        {
            Destroy(gameObject);
            return;
        }
        // Turns off automatic selection on the first tier node before the career map is used.
        menuState2.stateCareer.careerMap.tierNodes[0].autoSelect = false;
        // Adds one gas unit only when the meter is empty, so there is fuel for the F1 race.
        if (Blackboard.Instance.gasMeter.GetNumUnits() == 0)
        {
            Blackboard.Instance.gasMeter.FillOneUnit();
        }
        tutorial = Instantiate(tutorialPrefab).GetComponent<Tutorial>();
        tutorial.transform.parent = transform;
        // Places the menu camera under the tutorial overlay's camera on the Tutorial layer.
        tutorial.SetMenuCamera(menuCameraController, tutorial.tutorialCamera.transform, "Tutorial");
        TRN2Utils.DoOnNextFrame(this, delegate
        {
            foreach (BoundingBoxButton boundingBoxButton in menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true))
            {
                Tutorial.Disable(boundingBoxButton.transform);
            }
            // Enumerating a Transform visits only its direct children; each one except the F1
            // races button is deactivated.
            foreach (Transform child in tierNode)
            {
                child.gameObject.SetActive(child == f1RacesButton.transform);
            }
        });
        Begin();
    }

    private void Begin()
    {
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_LADDER_REAL_EVENT", delegate ()
        {
            tutorial.SetTarget(camera2D, menuBottomBar, careerButton);
            Tutorial.Disable(menuBottomBar, careerButton);
            menuBottomBar.onOptionClicked += OnCareerButtonClicked;
        });
    }

    private void OnCareerButtonClicked(int _idx, Transform _option)
    {
        // Unsubscribes first, so the career option advances the tutorial only once.
        menuBottomBar.onOptionClicked -= OnCareerButtonClicked;
        // Design events 5, 6 and 7 record, in order, opening the map, closing its pop-up and
        // tapping the tier 1 races.
        GameAnalytics.NewDesignEvent("Tutorial:5:StartMap");
        // Drops the highlight while the F1 pop-up is showing.
        tutorial.SetTarget(null, null, null);
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_LADDER_TRY_F1", delegate ()
        {
            GameAnalytics.NewDesignEvent("Tutorial:6:PopUpMap");
            TRN2Utils.DoOnNextFrame(this, delegate
            {
                // The F1 button sits in the 3D scene, so it is targeted through camera3D, while
                // the bottom bar and go button use camera2D.
                tutorial.SetTarget(camera3D, f1RacesButton, f1RacesButton.gameObject);
                Tutorial.Enable(f1RacesButton.transform);
                f1RacesButton.onTouch += OnF1RacesButtonClicked;
            });
        });
    }

    private void OnF1RacesButtonClicked(BoundingBoxButton _button)
    {
        GameAnalytics.NewDesignEvent("Tutorial:7:RacesTier1");
        // Moves the highlight to the go button and makes it touchable; this is the last step
        // handled here.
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

    /// <summary>
    /// Transform whose direct children are filtered in Start; assigned in the inspector.
    /// </summary>
    public Transform tierNode;

    public BoundingBoxButton f1RacesButton;

    public BoundingBoxButton goButton;

    public MenuCameraController menuCameraController;
}
