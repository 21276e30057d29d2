/*
 * Adjusts a race for the main tutorial when career settings apply and the saved tutorial stage is
 * RacingSeries, Offroad or Boats: a frame after Start it disables the money buttons, hides the
 * pause menu's exit and retry buttons, removes the user car's VehicleFeedback, and hooks the
 * rankings Next button.
 */
using UnityEngine;

public class TutorialF1Race : MonoBehaviour
{
    public RaceState raceState;
	
	private void Start ()
    {
        if (!Blackboard.Instance.raceConfig.careerSettings.ignoreCareerSettings &&
            (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.RacingSeries ||
            Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Offroad ||
            Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Boats))
        {
            TRN2Utils.DoOnNextFrame(this, delegate()
            {
                Tutorial.Disable(raceState.display.topBar.moneyButton.transform);
                Tutorial.Disable(raceState.display.topBar.money2Button.transform);

                raceState.statePause.pauseMenu.exitButton.gameObject.SetActive(false);
                raceState.statePause.pauseMenu.retryButton.gameObject.SetActive(false);
                Tutorial.CreateDummy(raceState.display.rankings.buttonMainMenu.transform).gameObject.SetActive(false);
                Tutorial.CreateDummy(raceState.display.rankings.buttonRetry.transform).gameObject.SetActive(false);

                Destroy(raceState.carUser.GetComponent<VehicleFeedback>());

                // OnRaceEnd ignores which button fired it.
                raceState.display.rankings.buttonNext.onTouch += OnRaceEnd;
            });
        }
        else
            Destroy(gameObject);
	}

    private void OnRaceEnd(BoundingBoxButton _button)
    {
        // All three race stages advance to Bosses, then Save persists the change.
        Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.Bosses;
        Blackboard.Instance.Save();
        MenuState2.jumpToMap = false;
    }
}
