/*
 * Sets up a race scene for the Bosses step of the main tutorial, unless career settings are
 * ignored or the saved step differs, in which case the object destroys itself. One frame after
 * Start it locks both top-bar money buttons, hides the pause-menu exit and retry buttons, hides
 * the rankings main-menu and retry buttons, and removes VehicleFeedback from the player's car.
 * That leaves the rankings Next button, whose touch advances the saved tutorial state and saves.
 */
using UnityEngine;

public class TutorialBossRaceLosing : MonoBehaviour
{
    //-------------------------------------------------------------------------
    public RaceState raceState;

    //-------------------------------------------------------------------------
    void Start()
    {
        if (!Blackboard.Instance.raceConfig.careerSettings.ignoreCareerSettings &&
            Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Bosses)
        {
            TRN2Utils.DoOnNextFrame(this, () =>
            {
                Tutorial.Disable(raceState.display.topBar.moneyButton.transform);
                Tutorial.Disable(raceState.display.topBar.money2Button.transform);
                raceState.statePause.pauseMenu.exitButton.gameObject.SetActive(false);
                raceState.statePause.pauseMenu.retryButton.gameObject.SetActive(false);
                // The object that Tutorial.CreateDummy returns for each rankings button is
                // deactivated, which leaves Next as the way out of the results.
                Tutorial.CreateDummy(raceState.display.rankings.buttonMainMenu.transform).gameObject.SetActive(false);
                Tutorial.CreateDummy(raceState.display.rankings.buttonRetry.transform).gameObject.SetActive(false);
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
    private void OnRaceEnd(BoundingBoxButton _button)
    {
        SaveGame.TutorialInfo tutorialInfo = Blackboard.Instance.saveGame.tutorialInfo;
        // The step advances by casting through int, so it moves to the member whose value is one
        // higher, e.g. Bosses becomes the value right after Bosses.
        tutorialInfo.mainTutorialState = (SaveGame.TutorialInfo.MaintutorialState)((int)tutorialInfo.mainTutorialState + 1);
        Blackboard.Instance.Save();
        MenuState2.jumpToMap = false;
    }
}
