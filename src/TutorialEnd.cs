/*
 * Shows the closing tutorial dialogue only when the save is in the End state. Two chained mechanic
 * pop-ups each log an analytics event. After the second one closes, the tutorial state moves
 * forward one step, the game is saved and the object removes itself.
 */
using GameAnalyticsSDK;
using System;
using UnityEngine;

public class TutorialEnd : MonoBehaviour
{
    private void Start()
    {
        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState != SaveGame.TutorialInfo.MaintutorialState.End)
        {
            // Any other state removes the object before a pop-up can appear.
            Destroy(gameObject);
            return;
        }
        CharacterPopUp.ShowCharacterTutorialPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_END_0", delegate ()
        {
            GameAnalytics.NewDesignEvent("Tutorial:30:PopUpFinishSecondBoss");
            CharacterPopUp.ShowCharacterTutorialPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_END_1", delegate ()
            {
                GameAnalytics.NewDesignEvent("Tutorial:31:EndTutorial");
                // Casting the enum to int and adding one moves to whichever value follows End in
                // the enum's declared order.
                int state = (int)Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState;
                Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = (SaveGame.TutorialInfo.MaintutorialState)(state + 1);
                Blackboard.Instance.Save();
                Destroy(gameObject);
            }, 10);
        }, 10);
    }
}
