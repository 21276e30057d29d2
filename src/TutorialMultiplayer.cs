using GameAnalyticsSDK;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TutorialMultiplayer : MonoBehaviour
{
    private void Start()
    {
        SaveGame.CareerProgression.TierProgression tierProgression = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(0);
        int num = ((tierProgression.f1BossStage.bossStage + tierProgression.offroadBossStage.bossStage) + tierProgression.boatBossStage.bossStage);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void Begin()
    {
        this.tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_MULTIPLAYER_UNLOCKED", delegate ()
        {
            this.tutorial.SetTarget(null, null, null);
            TRN2Utils.DoOnNextFrame(this, delegate
            {
                this.tierNode.Multiplayer.gameObject.SetActive(true);
                this.tutorial.SetTarget(this.camera3D, this.tierNode.Multiplayer, this.tierNode.Multiplayer.gameObject);
                Tutorial.Disable(this.tierNode.transform);
                Tutorial.Enable(this.tierNode.Multiplayer.transform);
                this.tierNode.Multiplayer.onTouch += this.OnDailyRacesClicked;
            });
        });
    }

    private void OnDailyRacesClicked(BoundingBoxButton _button)
    {
        this.tierNode.Multiplayer.onTouch -= this.OnDailyRacesClicked;
        CharacterPopUp.ShowCharacterPopUpOKCancel(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_MULTIPLAYER_FACEBOOK", "MNU_BTN_OK", "GACHA_SEE_LATER", delegate ()
        {
            this.tutorial.SetTarget(this.camera2D, this.goButton, this.goButton.gameObject);
            Tutorial.Disable(this.tierNode.F1Boss.transform);
            Tutorial.Enable(this.goButton.transform);
            this.goButton.onTouch += this.OnGoButtonClicked;
        }, delegate ()
        {
            this.OnGoButtonClicked(null);
        }, 10);
    }

    private void OnGoButtonClicked(BoundingBoxButton _button)
    {
        this.goButton.onTouch -= this.OnGoButtonClicked;
        Tutorial.Enable(this.tierNode.transform);
        foreach (Transform transform in this.menuState2.stateMainMenu.options)
        {
            Tutorial.Enable(transform);
        }
        foreach (BoundingBoxButton boundingBoxButton in this.menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true))
        {
            Tutorial.Enable(boundingBoxButton.transform);
        }
        this.tutorial.gameObject.SetActive(false);
        Blackboard.Instance.Save();
        base.StartCoroutine(this.WaitingForMap());
    }

    private IEnumerator WaitingForMap()
    {
        yield return new WaitForEndOfFrame();
        while (this.menuState2.fsm.GetCurrentState() != this.menuState2.stateCareer)
        {
            yield return new WaitForEndOfFrame();
        }
        UnityEngine.Object.Destroy(base.gameObject);
        yield break;
    }

    public GameObject tutorialPrefab;

    private Tutorial tutorial;

    public MenuState2 menuState2;

    private FSM menuState2FSM;

    public Camera camera2D;

    public MenuBottomBar menuBottomBar;

    public Camera camera3D;

    public GameObject careerButton;

    public TierNode tierNode;

    public BoundingBoxButton goButton;

    public MenuCameraController menuCameraController;
}
