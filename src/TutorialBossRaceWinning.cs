/*
 * Applies the same race-scene lockdown as the Bosses race, but only while the saved tutorial state
 * is Shop, and it leaves the rankings Retry button usable. Update waits for Retry to become active
 * and then shows a mechanic popup once; closing the popup hides Next and adds one gas unit.
 * Touching Next advances the tutorial state by one and saves. In any other state the object
 * destroys itself.
 */
using UnityEngine;

public class TutorialBossRaceWinning : MonoBehaviour
{
    //-------------------------------------------------------------------------
    public RaceState raceState;
    GameObject buttonRetry;
    /// <summary>
    /// Latches after the first popup, so Update, which polls every frame, never shows it twice.
    /// </summary>
    bool popupShown;

    //-------------------------------------------------------------------------
    void Start()
    {
        if (!Blackboard.Instance.raceConfig.careerSettings.ignoreCareerSettings &&
            Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Shop)
        {
            TRN2Utils.DoOnNextFrame(this, () =>
            {
                Tutorial.Disable(raceState.display.topBar.moneyButton.transform);
                Tutorial.Disable(raceState.display.topBar.money2Button.transform);
                raceState.statePause.pauseMenu.exitButton.gameObject.SetActive(false);
                raceState.statePause.pauseMenu.retryButton.gameObject.SetActive(false);
                // Only Main Menu is hidden here; Retry stays so that Update can react when it
                // appears.
                Tutorial.CreateDummy(raceState.display.rankings.buttonMainMenu.transform).gameObject.SetActive(false);
                Destroy(raceState.carUser.GetComponent<VehicleFeedback>());
                raceState.display.rankings.buttonNext.onTouch += OnRaceEnd;
            });
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //-------------------------------------------------------------------------
    void Update()
    {
        if (raceState.display.rankings.buttonRetry.gameObject.activeSelf && !popupShown)
        {
            popupShown = true;
            CharacterPopUp.ShowCharacterTutorialPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_RACE_LOST", () =>
            {
                // With Main Menu hidden in Start and Next hidden here, Retry is the rankings
                // button left visible; one gas unit is then added on top.
                Tutorial.CreateDummy(raceState.display.rankings.buttonNext.transform).gameObject.SetActive(false);

                Blackboard.Instance.gasMeter.FillOneUnit();
            }, 0);
        }
    }

    //-------------------------------------------------------------------------
    private void OnRaceEnd(BoundingBoxButton _button)
    {
        SaveGame.TutorialInfo tutorialInfo = Blackboard.Instance.saveGame.tutorialInfo;
        // Same int cast as the Bosses race: Shop moves to the member one value higher, and the
        // save is written before leaving.
        tutorialInfo.mainTutorialState = (SaveGame.TutorialInfo.MaintutorialState)((int)tutorialInfo.mainTutorialState + 1);
        Blackboard.Instance.Save();
        MenuState2.jumpToMap = false;
    }

}
