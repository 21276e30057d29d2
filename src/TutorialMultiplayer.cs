/*
 * Guides the player to the multiplayer button on a career tier node and then to a go button, and
 * afterwards restores menu input and removes itself. Start destroys the object at once without
 * calling Begin. The chain from Begin passes control through a pop-up callback, a touch handler on
 * the multiplayer button, and an OK/cancel pop-up. OK routes through the go button's touch event,
 * while cancel calls the cleanup handler directly. Cleanup saves the game and then polls the menu
 * state machine until the career state is current before destroying the object.
 */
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
        int bossStages = tierProgression.f1BossStage.bossStage + tierProgression.offroadBossStage.bossStage + tierProgression.boatBossStage.bossStage;
        // Runs on the first Start whatever the save state, so nothing else in this class executes
        // from here.
        Destroy(gameObject);
    }

    private void Begin()
    {
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_MULTIPLAYER_UNLOCKED", delegate ()
        {
            // Clears the highlight during the one-frame gap before the multiplayer button is
            // targeted.
            tutorial.SetTarget(null, null, null);
            TRN2Utils.DoOnNextFrame(this, delegate
            {
                // Activated first, because it then becomes the 3D highlight target and the only
                // enabled part of the node.
                tierNode.Multiplayer.gameObject.SetActive(true);
                tutorial.SetTarget(camera3D, tierNode.Multiplayer, tierNode.Multiplayer.gameObject);
                // Disabling the whole tier node and then enabling one child leaves the multiplayer
                // button as the node's only touchable part; this order matters.
                Tutorial.Disable(tierNode.transform);
                Tutorial.Enable(tierNode.Multiplayer.transform);
                tierNode.Multiplayer.onTouch += OnMultiplayerClicked;
            });
        });
    }

    private void OnMultiplayerClicked(BoundingBoxButton _button)
    {
        // Unsubscribes before showing the pop-up, so a second touch cannot open another one.
        tierNode.Multiplayer.onTouch -= OnMultiplayerClicked;
        CharacterPopUp.ShowCharacterPopUpOKCancel(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_MULTIPLAYER_FACEBOOK", "MNU_BTN_OK", "GACHA_SEE_LATER", delegate ()
        {
            tutorial.SetTarget(camera2D, goButton, goButton.gameObject);
            Tutorial.Disable(tierNode.F1Boss.transform);
            Tutorial.Enable(goButton.transform);
            goButton.onTouch += OnGoButtonClicked;
        }, delegate ()
        {
            // Declining skips the go button step and jumps straight to cleanup, passing null
            // because no button was touched.
            OnGoButtonClicked(null);
        }, 10);
    }

    private void OnGoButtonClicked(BoundingBoxButton _button)
    {
        // On the cancel path no handler was ever added, and removing an absent delegate changes
        // nothing.
        goButton.onTouch -= OnGoButtonClicked;
        // Re-enables the tier node, every main menu option and every top bar button, including
        // inactive ones, lifting the input limits used during the tutorial.
        Tutorial.Enable(tierNode.transform);
        foreach (Transform option in menuState2.stateMainMenu.options)
        {
            Tutorial.Enable(option);
        }
        foreach (BoundingBoxButton boundingBoxButton in menuState2.barTop.GetComponentsInChildren<BoundingBoxButton>(true))
        {
            Tutorial.Enable(boundingBoxButton.transform);
        }
        tutorial.gameObject.SetActive(false);
        // Saves before the wait, so the save happens even if the career state is reached later or
        // never.
        Blackboard.Instance.Save();
        StartCoroutine(WaitingForMap());
    }

    private IEnumerator WaitingForMap()
    {
        yield return new WaitForEndOfFrame();
        // Checks once per frame end until the menu state machine reports the career state, then
        // removes this tutorial object.
        while (menuState2.fsm.GetCurrentState() != menuState2.stateCareer)
        {
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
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
    /// Tier node whose Multiplayer and F1Boss buttons are restricted and highlighted; assigned in
    /// the inspector here.
    /// </summary>
    public TierNode tierNode;

    /// <summary>
    /// Highlighted in the 2D camera after the multiplayer prompt is accepted.
    /// </summary>
    public BoundingBoxButton goButton;

    public MenuCameraController menuCameraController;
}
