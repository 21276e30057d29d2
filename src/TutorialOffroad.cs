using GameAnalyticsSDK;
using System;
using UnityEngine;

public class TutorialOffroad : MonoBehaviour
{
    private void SetMenuCamera(Transform _parent, string _layer)
    {
        this.menuCameraController.transform.parent = _parent;
        this.menuCameraController.transform.localRotation = Quaternion.identity;
        this.menuCameraController.transform.localPosition = Vector3.forward * 300f;
        this.menuCameraController.gameObject.layer = LayerMask.NameToLayer(_layer);
    }

    private void Start()
    {
        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState != SaveGame.TutorialInfo.MaintutorialState.Offroad)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        this.menuState2.stateCareer.careerMap.tierNodes[0].autoSelect = false;
        if (Blackboard.Instance.gasMeter.GetNumUnits() == 0)
        {
            Blackboard.Instance.gasMeter.FillOneUnit();
        }
        this.tutorial = UnityEngine.Object.Instantiate<GameObject>(this.tutorialPrefab).GetComponent<Tutorial>();
        this.tutorial.transform.parent = base.transform;
        this.tutorial.SetMenuCamera(this.menuCameraController, this.tutorial.tutorialCamera.transform, "Tutorial");
        TRN2Utils.DoOnNextFrame(this, delegate
        {
            this.tierNode = this.menuState2.stateCareer.careerMap.tierNodes[this.menuState2.stateCareer.currentTier];
            foreach (BoundingBoxButton boundingBoxButton in this.menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true))
            {
                Tutorial.Disable(boundingBoxButton.transform);
            }
            foreach (object obj in this.tierNode.transform)
            {
                Transform transform = (Transform)obj;
                transform.gameObject.SetActive(transform == this.tierNode.OffroadRace.transform);
            }
        });
        this.Begin();
    }

    private void Begin()
    {
        this.tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_OFFROAD_INTRO", delegate ()
        {
            this.tutorial.SetTarget(this.camera2D, this.menuBottomBar, this.careerButton);
            Tutorial.Disable(this.menuBottomBar, this.careerButton);
            this.menuBottomBar.onOptionClicked += this.OnCareerButtonClicked;
        });
    }

    private void OnCareerButtonClicked(int _idx, Transform _option)
    {
        this.menuBottomBar.onOptionClicked -= this.OnCareerButtonClicked;
        this.tutorial.SetTarget(null, null, null);
        this.tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_OFFROAD_READY", delegate ()
        {
            TRN2Utils.DoOnNextFrame(this, delegate
            {
                this.tutorial.SetTarget(this.camera3D, this.tierNode.OffroadRace, this.tierNode.OffroadRace.gameObject);
                Tutorial.Disable(this.tierNode.transform);
                Tutorial.Enable(this.tierNode.OffroadRace.transform);
                this.tierNode.OffroadRace.onTouch += this.OnOffroadRacesButtonClicked;
            });
        });
    }

    private void OnOffroadRacesButtonClicked(BoundingBoxButton _button)
    {
        this.tutorial.SetTarget(this.camera2D, this.goButton, this.goButton.gameObject);
        Tutorial.Enable(this.goButton.transform);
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

    private TierNode tierNode;
}
