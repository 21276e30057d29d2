using GameAnalyticsSDK;
using System;
using UnityEngine;

public class TutorialRacingSeries : MonoBehaviour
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
        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState != SaveGame.TutorialInfo.MaintutorialState.RacingSeries)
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
            foreach (BoundingBoxButton boundingBoxButton in this.menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true))
            {
                Tutorial.Disable(boundingBoxButton.transform);
            }
            foreach (object obj in this.tierNode)
            {
                Transform transform = (Transform)obj;
                transform.gameObject.SetActive(transform == this.f1RacesButton.transform);
            }
        });
        this.Begin();
    }

    private void Begin()
    {
        this.tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_LADDER_REAL_EVENT", delegate ()
        {
            this.tutorial.SetTarget(this.camera2D, this.menuBottomBar, this.careerButton);
            Tutorial.Disable(this.menuBottomBar, this.careerButton);
            this.menuBottomBar.onOptionClicked += this.OnCareerButtonClicked;
        });
    }

    private void OnCareerButtonClicked(int _idx, Transform _option)
    {
        this.menuBottomBar.onOptionClicked -= this.OnCareerButtonClicked;
        GameAnalytics.NewDesignEvent("Tutorial:5:StartMap");
        this.tutorial.SetTarget(null, null, null);
        this.tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_LADDER_TRY_F1", delegate ()
        {
            GameAnalytics.NewDesignEvent("Tutorial:6:PopUpMap");
            TRN2Utils.DoOnNextFrame(this, delegate
            {
                this.tutorial.SetTarget(this.camera3D, this.f1RacesButton, this.f1RacesButton.gameObject);
                Tutorial.Enable(this.f1RacesButton.transform);
                this.f1RacesButton.onTouch += this.OnF1RacesButtonClicked;
            });
        });
    }

    private void OnF1RacesButtonClicked(BoundingBoxButton _button)
    {
        GameAnalytics.NewDesignEvent("Tutorial:7:RacesTier1");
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

    public Transform tierNode;

    public BoundingBoxButton f1RacesButton;

    public BoundingBoxButton goButton;

    public MenuCameraController menuCameraController;
}
