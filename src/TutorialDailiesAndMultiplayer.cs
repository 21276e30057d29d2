/*
 * Hides the retry options after the main tutorial is done, when daily races or multiplayer are
 * still disabled and the gas meter holds no units; otherwise the object destroys itself. On the
 * next frame it hides the pause-menu retry button and an inactive object that Tutorial.CreateDummy
 * returns for the rankings retry button.
 */
using UnityEngine;

public class TutorialDailiesAndMultiplayer : MonoBehaviour
{
    public RaceState raceState;

    private Transform rankingRestartPivot;
    private void Start()
    {
        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Done
            && (!Blackboard.Instance.saveGame.dailyRacesEnabled || !Blackboard.Instance.saveGame.multiplayerEnabled)
            && Blackboard.Instance.gasMeter.GetNumUnits() == 0)
        {
            TRN2Utils.DoOnNextFrame(this, delegate()
            {
                raceState.statePause.pauseMenu.retryButton.gameObject.SetActive(false);
                rankingRestartPivot = Tutorial.CreateDummy(raceState.display.rankings.buttonRetry.transform);
                rankingRestartPivot.gameObject.SetActive(false);
            });
        }
        else
            Destroy(gameObject);
    }
    private void Update()
    {
        // rankingRestartPivot stays null until the next-frame setup runs; once any gas unit
        // appears, both retry options are shown again.
        if(rankingRestartPivot != null && Blackboard.Instance.gasMeter.GetNumUnits() > 0)
        {
            raceState.statePause.pauseMenu.retryButton.gameObject.SetActive(true);
            rankingRestartPivot.gameObject.SetActive(true);
        }
    }
}
